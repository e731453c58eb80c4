using UnityEngine;

/// <summary>
/// A look that a holder wears once the skin registers it.
/// </summary>
public class Skin : MonoBehaviour
{
    public void RegisterController(BallHolderController controller)
    {
        controller.Skin = this;
    }
}
