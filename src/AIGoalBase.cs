/*
 * Defines one AI goal: its type number, its four-state lifecycle and the Process, Activate and
 * Terminate steps subclasses supply. The two protected helpers let a goal activate itself lazily
 * when processed and restart itself after failing.
 */
using UnityEngine;

public abstract class AIGoalBase
{
    public enum E_STATE
    {
        Inactive,
        Active,
        Completed,
        Failed
    }

    //关键存储节点
    protected AController Instigator;

    //类型
    protected int eType;
    //状态
    protected E_STATE eStatus;

    public int Type
    {
        get { return eType; }
    }
    public bool IsActive
    {
        get { return E_STATE.Active == eStatus; }
    }
    public bool IsInactive
    {
        get { return E_STATE.Inactive == eStatus; }
    }
    public bool IsCompleted
    {
        get { return E_STATE.Completed == eStatus; }
    }
    public bool HasFailed
    {
        get { return E_STATE.Failed == eStatus; }
    }

    /// <summary> 对子类增加新的目标（只有复合目标才需） </summary>
    public virtual void PushSubgoal(AIGoalBase sub)
    {

    }

    public AIGoalBase(AController aCtl, int aType)
    {
        Instigator = aCtl;
        eType = aType;
        eStatus = E_STATE.Inactive;
    }
    //纯虚函数
    public abstract E_STATE Process();
    public abstract void Activate();
    public abstract void Terminate();

    /// <summary>复合目标的子目标处理</summary>
    protected void activateIfInactive()
    {
        if (IsInactive)
        {
            Activate();
        }
    }
    /// <summary>
    /// Failed is turned back into Inactive, so the next Process call goes through
    /// activateIfInactive and runs Activate again.
    /// </summary>
    protected void reactivateIfFailed()
    {
        if (HasFailed)
        {
            eStatus = E_STATE.Inactive;
        }
    }
}
