using UnityEngine;
using System.Collections.Generic;
// Artificial Intelligent Machine - Robot Controller Goal State Machine.

/// <summary>
/// Goal Const
/// </summary>
public class AIGoalConst {
    public const float  Tweaker_Population = 0.618f;
    public const float  Tweaker_Combat = 1f;
}

/// <summary>
/// Composit Goal
/// </summary>
public class AIGoal_AttackTarget : AIGoalComposite {
    
    protected AIRobot aSelf;

    public AIGoal_AttackTarget(AController aCtl): base(aCtl, (int)E_GOALTYPE.ATTACK_TARGET) {
        aSelf = aCtl as AIRobot;
    }

    public override void Activate() {
        eStatus = E_STATE.Active;
        // clear all before add
        RemoveAllSubgoals();

        // The attack ends at once with no target, or when the target's AI is paused.
        if (!aSelf.IsTargetPresent || aSelf.TargetPtr.IsPauseAI) {
            eStatus = E_STATE.Completed;
            return;
        }

        bool isDoThis = false;
        int chooseRandom = Random.Range(0, 100);

        // Chance!
        AIRobot bTarget = aSelf.TargetPtr;

        // The bot attacks outright if it is healthier or has at least equal force. Otherwise it
        // has roughly a 31% chance to sidestep 3 to 6 units, and attacks anyway the rest of the
        // time.
        bool isWinnable = (aSelf.BotRating_Health() > bTarget.BotRating_Health());
        bool isSafety = (1.0f <= aSelf.BotRating_Force());
        if (isWinnable || isSafety) {
            isDoThis = true;
            PushSubgoal(new AIGoal_AttackToPosition(aSelf, bTarget.Location));
        }

        if (!isDoThis) {
            if (30 >= chooseRandom) {
                int direction = (0 == Random.Range(0, 2))? 1 : -1;
                Vector3 aside = direction * aSelf.transform.right;
                float adist = Random.Range(3, 7);
                PushSubgoal(new AIGoal_MoveToPosition(aSelf, (aSelf.Location + aside*adist) ));
            }
            else {
                PushSubgoal(new AIGoal_AttackToPosition(aSelf, bTarget.Location));
            }
        }
    }

    public override AIGoalBase.E_STATE Process() {
        // if status is inactive, call Activate()
        activateIfInactive();
        // process the subgoals
        eStatus = ProcessSubgoals();
        // 재 추가 (active)
        reactivateIfFailed();
        // Finish
        return eStatus;
    }

    public override void Terminate() {
        eStatus = E_STATE.Completed;
        RemoveAllSubgoals();
    }

}

/// <summary>
/// Goal to Attack To Target Position
/// </summary>
public class AIGoal_AttackToPosition : AIGoalComposite {
    
    protected Vector3   destPos;

    public AIGoal_AttackToPosition(AController aCtl, Vector3 dp): base(aCtl, (int) E_GOALTYPE.ATTACK_TO_POSITION) {
        destPos = dp;
    }
    
    /// <summary>
    /// Move to.
    /// </summary>
    public override void Activate() {
        eStatus = E_STATE.Active;
        // clear all before add
        RemoveAllSubgoals();

        // path finding
        List<Vector3> naves = MonoSingleton<NavigationManager>.Instance.FindBestPath(Instigator.Location, destPos);

        // moving on each path
        if (null != naves && 0 < naves.Count) {
            PushSubgoal(new AIGoal_FollowPath(Instigator, naves, true/* attack To*/));
        } else {
            eStatus = E_STATE.Failed;
        }
    }
}


/// <summary>
/// Composit Goal - FollowPath in AIGoal_MoveToPosition
/// </summary>
public class AIGoal_FollowPath : AIGoalComposite {
    
    protected List<Vector3> followPath;
    protected bool          followAttackTo;

    public AIGoal_FollowPath(AController aCtl, List<Vector3> navPath, bool isAttackTo): base(aCtl, (int) E_GOALTYPE.FOLLOW_PATH) {
        followPath = navPath;
        followAttackTo = isAttackTo;
    }
    
    public override void Activate() {
        eStatus = E_STATE.Active;
        // 가까운 곳에 제일 먼저
        Vector3 wayP = followPath[0];
        Vector3 subV = wayP - Instigator.Location;
        float subD = subV.Size2D(); // 지형의 Y변화를 따로 검사한다.
        if (6f <= subD) {
            wayP = Instigator.Location;
            wayP += subV.normalized * 6f;
        } else {
            followPath.RemoveAt(0);
        }

        if (followAttackTo) {
            (Instigator as AIRobot).AttackToDestination(wayP);
        } else {
            (Instigator as AIRobot).MoveToDestination(wayP);
        }
        
        // a path
        PushSubgoal(new AIGoal_TraverseEdge(Instigator, wayP, (0 == followPath.Count)));
    }

    public override AIGoalBase.E_STATE Process() {
        // if status is inactive, call Activate()
        activateIfInactive();
        eStatus = ProcessSubgoals();
        // re-active
        if (eStatus == E_STATE.Completed && followPath.Count > 0) {
            Activate();
        }
        return eStatus;
    }
}

/// <summary>
/// Composit Goal
/// </summary>
public class AIGoal_MoveToBarrack : AIGoalComposite {
    
    public AIGoal_MoveToBarrack(AController aCtl): base(aCtl, (int) E_GOALTYPE.MOVE_TO_BARRACK) {

    }

    public override void Activate() {
        eStatus = E_STATE.Active;
        // clear all before add
        RemoveAllSubgoals();
        // 1. Find Best Barrack
        AIRobot aIR = Instigator as AIRobot;
        // bestDetect is used without a null check, so a barrack must be detectable here.
        Transform bestDetect = aIR.FindClosestNoticed() ;

        // 2. Attack to Position
        PushSubgoal(new AIGoal_AttackToPosition(Instigator, bestDetect.position));
    }
}

/// <summary>
/// Goal to Move To Position
/// </summary>
public class AIGoal_MoveToPosition : AIGoalComposite {
    
    protected Vector3   destPos;

    public AIGoal_MoveToPosition(AController aCtl, Vector3 dp): base(aCtl, (int) E_GOALTYPE.MOVE_TO_POSITION) {
        destPos = dp;
    }
    
    /// <summary>
    /// Move to.
    /// </summary>
    public override void Activate() {
        eStatus = E_STATE.Active;
        // clear all before add
        RemoveAllSubgoals();

        // path finding
        List<Vector3> naves = MonoSingleton<NavigationManager>.Instance.FindBestPath(Instigator.Location, destPos);

        // moving on each path
        if (null != naves && 0 < naves.Count) {
            PushSubgoal(new AIGoal_FollowPath(Instigator, naves, false/* attack To*/));
        } else {
            eStatus = E_STATE.Failed;
        }
    }
}


/// <summary>
/// Atomic goal: waits at a barrack until recruiting finishes
/// </summary>
public class AIGoal_Recruit : AIGoalBase {
    
    public AIGoal_Recruit(AController aCtl): base(aCtl, (int) E_GOALTYPE.RECRUIT) {

    }

    public override void Activate() {
        eStatus = E_STATE.Active;
    }

    public override AIGoalBase.E_STATE Process() {
        // if status is inactive, call Activate()
        activateIfInactive();
        
        AIRobot aIR = Instigator as AIRobot;
        // Stays active until the bot is at a barrack and recruiting has finished.
        if (aIR.IsBarrackPresent && aIR.IsRecruitFinish) {
            eStatus = E_STATE.Completed;
        }

        // Finish
        return eStatus;
    }

    public override void Terminate() {
    }

}

/// <summary>
/// Composit Goal - Thinker
/// </summary>
public class AIGoal_Thinker : AIGoalThink {
    
    public AIGoal_Thinker(AController aCtl): base(aCtl, (int) E_GOALTYPE.THINK) {
        
    }
    
    public void AddGoal_Recruit() {
        // Adding a goal that is not already present replaces all current goals; repeated calls for
        // a present goal change nothing.
        if (IsNotPresent((int)E_GOALTYPE.RECRUIT)) {
            // clear all before add
            RemoveAllSubgoals();
			// Recruit
            PushSubgoal(new AIGoal_Recruit(Instigator));
        }
    }

    public void AddGoal_MoveToBarrack() {
        if (IsNotPresent((int)E_GOALTYPE.MOVE_TO_BARRACK)) {
            // clear all before add
            RemoveAllSubgoals();
            PushSubgoal(new AIGoal_MoveToBarrack(Instigator));
        }
    }

    /// <summary>
    /// Stacks a move goal onto the current goals without clearing them.
    /// </summary>
    public void AddGoal_MoveToPosition(Vector3 pos) {
        PushSubgoal(new AIGoal_MoveToPosition(Instigator, pos));
    }
    
    public void AddGoal_AttackToPosition(Vector3 pos) {
        PushSubgoal(new AIGoal_AttackToPosition(Instigator, pos));
    }

    public void AddGoal_AttackTarget() {
        if (IsNotPresent((int)E_GOALTYPE.ATTACK_TARGET)) {
            // clear all before add
            RemoveAllSubgoals();
            PushSubgoal(new AIGoal_AttackTarget(Instigator));
        }
    }
}
