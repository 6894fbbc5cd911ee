/*
 * Keeps a thinking goal alive by resetting it to Inactive whenever its subgoals finish or fail, so
 * the next Process call activates it again. The Evaluator method picks which goal to hand the
 * controller.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 思维类目标用于构建逻辑大脑和实现玩家AI。
 * 思维类目标继承自复合目标, 但目标栈重新定义。在思维类目标中, 目标栈变得更像目标队列。
 */
public abstract class AIGoalThink : AIGoalComposite
{
    public List<AIEvaluator> EvalList
    {
        get;
        protected set;
    }

    public AIGoalThink(AController aCtl, int aType)
        : base(aCtl, aType)
    {
        EvalList = new List<AIEvaluator>();
    }

    /// <summary>目标检查</summary>
    public bool IsNotPresent(int gType)
    {
        if (subGoals.Count > 0)
        {
            return (subGoals[0].Type != gType);
        }
        return true;
    }
    /// <summary>评估器进行AI的目标切换</summary>
    public void Evaluator()
    {
        // Ratings are compared with >= starting from 0. A rating of 0 still qualifies, a later
        // evaluator wins a tie, and if every rating is negative no goal is given.
        AIEvaluator BestEveluator = null;
        double BestRating = 0;

        // 评估
        foreach (AIEvaluator evaluator in EvalList)
        {
            double aRate = evaluator.CalculateRating(Instigator);
            if (aRate >= BestRating)
            {
                BestRating = aRate;
                BestEveluator = evaluator;
            }
        }
        if (BestEveluator != null)
        {
            BestEveluator.GiveGoal(Instigator);
        }
    }

    //重载继承类函数
    public override AIGoalBase.E_STATE Process()
    {
        activateIfInactive();
        //得到目标状态
        AIGoalBase.E_STATE subState = ProcessSubgoals();
        if (subState == E_STATE.Completed || subState == E_STATE.Failed)
        {
            //重置激活状态, 确保思维类目标总是激活的。
            eStatus = E_STATE.Inactive;
        }
        return eStatus;
    }
    public override void Activate()
    {
        eStatus = E_STATE.Active;
    }
}
