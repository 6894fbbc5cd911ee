using UnityEngine;

/// <summary>
/// One unit of a tactical group: the character it moves, its team, its attack target and its move
/// goal.
/// </summary>
public class TacticalAgent
{
    /// <summary>How near (on the ground) the unit must be to its goal to count as there.</summary>
    public const float ARRIVE_DIST = 0.1f;

    public ACharacter Instigator;
    public int TeamID;
    public int TeamRating;
    public ATargetable AttackTarget;
    public Vector3 TargetPos;
    public bool HasMoveGoal;

    public bool HasAttackGoal { get { return null != AttackTarget; } }

    public void SetDestination(Vector3 pos)
    {
        TargetPos = pos;
        HasMoveGoal = true;
    }

    public bool HasArrived()
    {
        return (Instigator.Location - TargetPos).SizeSquared2D() <= ARRIVE_DIST * ARRIVE_DIST;
    }

    public void ClearDestination()
    {
        HasMoveGoal = false;
    }
}
