using UnityEngine;

/// <summary>
/// Evaluator based AI
/// </summary>
public class AIEval_ChangeOfArmy : AIEvaluator
{
    public AIEval_ChangeOfArmy(float aBias) : base(aBias) {  }
    
    public override float CalculateRating(AController aCtl)
	{
        // A constant low rating, so this option wins only when every other rating is below 0.05
        // times this evaluator's bias.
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
            // Hero health / max health: 0 ~ 1, higher when healthier.
            float health = aBot.BotRating_Health();
            // Own team strength / target team strength: unbounded, above 1 when stronger.
            float force = aBot.BotRating_Force();

            // Health times force, scaled by the combat tweaker and then by the bias.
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
