using HyperCasual;

/// <summary>
/// Keeps the player's rank and the experience each rank needs.
/// </summary>
public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
{
    /// <summary>
    /// The experience needed to reach each rank; its length is the number of ranks.
    /// </summary>
    public static readonly int[] requireExp = { 0, 10, 30, 60, 100, 150, 210, 280, 360, 450 };

    public int Rank { get; set; }
}
