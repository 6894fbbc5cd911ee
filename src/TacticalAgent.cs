using UnityEngine;

// Skeleton: finished under issue 4.
public class TacticalAgent
{
    public ACharacter Instigator;
    public int TeamID;
    public int TeamRating;
    public ATargetable AttackTarget;
    public Vector3 TargetPos;
    public bool HasMoveGoal;

    public bool HasAttackGoal { get { return null != AttackTarget; } }

    public bool HasArrived()
    {
        return true;
    }

    public void ClearDestination()
    {
        HasMoveGoal = false;
    }
}
