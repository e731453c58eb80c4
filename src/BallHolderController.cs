using System;
using UnityEngine;

/// <summary>
/// A snowball holder, the player or a rival: moves as its AI says, wears a skin, holds a snowball,
/// and is out once it has fallen below the field.
/// </summary>
public class BallHolderController : MonoBehaviour
{
    [SerializeField] private float speed = 5f;
    /// <summary>
    /// A holder below this height has fallen off the field.
    /// </summary>
    [SerializeField] private float deadHeight = -5f;
    [SerializeField] private Transform snowBallPrefab;

    public string PlayerName { get; set; }
    public int Rank { get; set; }
    public bool isDead { get; private set; }
    public Skin Skin { get; set; }
    public Transform SnowBall { get; private set; }

    public event Action OnDead;

    /// <summary>
    /// One physics step along the direction the holder's AI gives.
    /// </summary>
    public void _FixedUpdate()
    {
        var direction = GetComponent<AIInputWrapper>().GetDirection();
        transform.position += direction * (speed * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Checked here rather than in _FixedUpdate, which runs while the rivals list is iterated,
    /// since a death removes from that list.
    /// </summary>
    void Update()
    {
        if (isDead || transform.position.y >= deadHeight)
        {
            return;
        }

        isDead = true;
        OnDead?.Invoke();
    }

    public void initAttitude()
    {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    public void SetSnowBall()
    {
        if (SnowBall != null)
        {
            Destroy(SnowBall.gameObject);
        }

        SnowBall = Instantiate(snowBallPrefab, transform);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
