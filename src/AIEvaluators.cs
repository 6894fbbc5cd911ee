using UnityEngine;

/// <summary>
/// Evaluator based AI
/// </summary>
public class AIEval_ChangeOfArmy : AIEvaluator
{
    public AIEval_ChangeOfArmy(float aBias) : base(aBias) {  }
    
    public override float CalculateRating(AController aCtl)
	{
        // A constant low rating, so this option only wins when the others score below 0.05 times
        // their bias.
        return 0.05f * desiredBias;
	}
	
	public override void GiveGoal(AController aCtl)
	{	

	}
}

/// <summary>
/// Evaluator based AI
/// </summary>
public class AIEval_Combat : AIEvaluator
{
    public AIEval_Combat(float aBias) : base(aBias) {  }
    
    public override float CalculateRating(AController aCtl)
	{
        AIRobot aBot = aCtl as AIRobot;
        float score = 0f;
        if (aBot.IsTargetPresent) {
            // 1.1 ~ 0.1 (attack ratio low = 1.1 high = 0.1)
            float health = aBot.BotRating_Health();
            // 2 ~ 0.5 (ratio low = 2 high = 0.5)
            float force = aBot.BotRating_Force();

            // The product of health and force ranges from about 0.05 to 2.2 before bias.
            score = AIGoalConst.Tweaker_Combat * (health * force);
            score *= desiredBias;
        }
        return score;
	}
	
	public override void GiveGoal(AController aCtl)
	{	
        AIRobot aBot = aCtl as AIRobot;
        if (aBot.IsTargetPresent) {
            aBot.ThinkerPtr.AddGoal_AttackTarget();
        }
	}
}

/// <summary>
/// Evaluator based AI
/// </summary>
public class AIEval_Recruit : AIEvaluator
{
    public AIEval_Recruit(float aBias) : base(aBias) {  }
    
    public override float CalculateRating(AController aCtl)
	{
        AIRobot aBot = aCtl as AIRobot;
        // 1.1 ~ 0.1 (tweaker low = 1.1 high = 0.1)
        float tweaker = 1.1f - aBot.BotRating_Population();
        // 0.618 : typical golden ratio.
        float score = AIGoalConst.Tweaker_Population * tweaker;
		// Score should 0 ~ 1
		score = Mathf.Clamp01(score) * desiredBias;
		return score;
	}
	
	public override void GiveGoal(AController aCtl)
	{	
        AIRobot aBot = aCtl as AIRobot;
        // Without a barrack, or once recruiting has finished, the bot first travels to a barrack.
        if(!aBot.IsBarrackPresent || aBot.IsRecruitFinish) {
            aBot.ThinkerPtr.AddGoal_MoveToBarrack();
        } else {
            aBot.ThinkerPtr.AddGoal_Recruit();
        }
	}
}
