/// <summary>
/// Holds two fixed float tuning factors: separation 0.6 and weight 0.06.
/// </summary>
public static class TacticalConst
{
    /// <summary>分离因子</summary>
    public const float SEPARATION = 0.6f;
    /// <summary>权重因子</summary>
    public const float FACTOR = 0.06f;
}
