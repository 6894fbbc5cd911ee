/*
 * Rebuilds a thinker's evaluator list with random weights. Resetup_FreeAll adds a recruit
 * evaluator weighted 0.5 to 1.0 and a combat evaluator weighted 0.5 to 1.5, while Resetup_TD adds
 * only the combat evaluator. Both clear the list first, so earlier evaluators are dropped.
 */
using UnityEngine;

public static class AIThinkHelper 
{
	//------------------------------------------------------------------------
	public static void Resetup_FreeAll(AIGoal_Thinker aiThinker)
	{
		float minWeight = 0.5f;
		float maxRecruitWeight = 1.0f;
		float maxCombatWeight = 1.5f;

		float wgtRecruit = Random.Range(minWeight , maxRecruitWeight);
		float wgtCombat = Random.Range(minWeight , maxCombatWeight);
		
		aiThinker.EvalList.Clear();
		aiThinker.EvalList.Add(new AIEval_Recruit(wgtRecruit));
		aiThinker.EvalList.Add(new AIEval_Combat(wgtCombat));
	}

	//------------------------------------------------------------------------
	public static void Resetup_TD(AIGoal_Thinker aiThinker)
	{
		float minWeight = 0.5f;
		float maxRecruitWeight = 1.0f;
		float maxCombatWeight = 1.5f;

		float wgtRecruit = Random.Range(minWeight , maxRecruitWeight);
		float wgtCombat = Random.Range(minWeight , maxCombatWeight);
		
		aiThinker.EvalList.Clear();
		aiThinker.EvalList.Add(new AIEval_Combat(wgtCombat));
	}

}
