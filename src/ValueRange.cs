/// <summary>
/// Serializable float range with minimum and maximum bounds.
/// </summary>
[global::System.Serializable]
public class ValueRange
{
    public float Minimum;
    public float Maximum;
}
