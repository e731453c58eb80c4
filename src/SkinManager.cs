using HyperCasual;
using UnityEngine;

/// <summary>
/// Holds the scene's skins and hands out one at random.
/// </summary>
public class SkinManager : SingletonMonoBehaviour<SkinManager>
{
    [SerializeField] private Skin[] skins;

    public Skin GetRandomSkin()
    {
        return skins[Random.Range(0, skins.Length)];
    }
}
