using UnityEngine;

/// <summary>
/// A playing field; rivals start at its spawn points, set in the scene.
/// </summary>
public class Field : MonoBehaviour
{
    public Transform[] SpawnPoints;
}
