/*
 * Abstract evaluator that stores a bias and has subclasses rate a controller and give it a goal.
 */
using UnityEngine;

public abstract class AIEvaluator
{
    protected float desiredBias;

    public AIEvaluator(float aBias)
    {
        desiredBias = aBias;
    }

    public abstract float CalculateRating(AController aCtl);
    public abstract void GiveGoal(AController aCtl);
}
