using UnityEngine;

/// <summary>
/// Drives a rival in place of a player's input: gives the ground-plane direction its holder moves
/// in, as its AI decides.
/// </summary>
public class AIInputWrapper : MonoBehaviour
{
    public enum AiType
    {
        RandomWalk,
        AttackPlayer,
        Stay
    }

    /// <summary>
    /// Seconds a random walk keeps one direction before it picks another.
    /// </summary>
    [SerializeField] private float walkInterval = 2f;
    private float walkTime;
    private Vector3 walkDirection;

    public AiType Type { get; private set; }

    public void ChangeAI(AiType type)
    {
        Type = type;
        walkTime = 0f;
    }

    /// <summary>
    /// Asked once each physics step: a unit vector with y = 0, or zero while staying.
    /// </summary>
    public Vector3 GetDirection()
    {
        switch (Type)
        {
            case AiType.AttackPlayer:
                var toPlayer = GameRuleController.Instance.Player.transform.position - transform.position;
                toPlayer.y = 0f;
                return toPlayer.normalized;
            case AiType.RandomWalk:
                walkTime -= Time.fixedDeltaTime;
                if (walkTime <= 0f)
                {
                    var circle = Random.insideUnitCircle;
                    walkDirection = new Vector3(circle.x, 0f, circle.y).normalized;
                    walkTime = walkInterval;
                }

                return walkDirection;
            default:
                return Vector3.zero;
        }
    }
}
