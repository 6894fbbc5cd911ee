/*
 * Runs its subgoals one at a time from the front of a list. PushSubgoal puts a goal on top, as on
 * a stack, and QueueSubgoal puts it at the back, as in a queue. Finished goals are terminated and
 * removed before the next front goal is processed.
 */
using System.Collections.Generic;

/// <summary>
/// 复合目标
/// </summary>
public abstract class AIGoalComposite : AIGoalBase
{
    //subgoal
    protected List<AIGoalBase> subGoals = new List<AIGoalBase>();

    public AIGoalComposite(AController aCtl, int aType)
        : base(aCtl, aType)
    {

    }

    public override void PushSubgoal(AIGoalBase sub)
    {
        subGoals.Insert(0, sub);
    }
    public override void Terminate()
    {
        RemoveAllSubgoals();
    }
    public void QueueSubgoal(AIGoalBase sub)
    {
        subGoals.Add(sub);
    }

    /// <summary>
    /// 策略模式
    /// </summary>
    public override E_STATE Process()
    {
        activateIfInactive();

        eStatus = ProcessSubgoals();

        // A failure is reported as Inactive, not Failed, because the reset happens before eStatus
        // is returned.
        reactivateIfFailed();

        return eStatus;
    }

    /// <summary>
    /// 处理子目标
    /// </summary>
    public E_STATE ProcessSubgoals()
    {
        //移除失败或成功的子目标
        //栈
        while (subGoals.Count > 0 && (subGoals[0].IsCompleted || subGoals[0].HasFailed))
        {
            subGoals[0].Terminate();
            subGoals.RemoveAt(0);
        }

        //处理下一个子目标（如果有的话）
        if (subGoals.Count > 0)
        {
            //取最近的
            var curState = subGoals[0].Process();

            // With [A,B], when A completes the composite reports Active; the next call removes A
            // and processes B. An empty list counts as Completed.
            if (E_STATE.Completed == curState && subGoals.Count > 1)
            {
                return E_STATE.Active;
            }
            return curState;
        }
        return E_STATE.Completed;
    }

    public void RemoveAllSubgoals()
    {
        for (int i = 0; i < subGoals.Count; i++)
        {
            subGoals[i].Terminate();
        }
        //清除所有子目标
        subGoals.Clear();
    }
}
