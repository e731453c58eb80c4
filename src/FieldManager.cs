using HyperCasual;

/// <summary>
/// Knows the field in play.
/// </summary>
public class FieldManager : SingletonMonoBehaviour<FieldManager>
{
    public Field currentField;
}
