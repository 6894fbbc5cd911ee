/*
 * Moves the robot along one path edge and finishes on a time budget: Activate turns the 2D
 * distance over the hero's modified max speed into an expected travel time and pads it. Process
 * completes the goal once that time has passed or, on the last edge only, once the robot is within
 * 0.1 squared units of the target.
 */
using UnityEngine;

public class AIGoal_TraverseEdge : AIGoalBase
{
    protected float timeToReachPos;
	protected float timeStart;
	protected AIRobot aSelf;
    protected bool bLastEdgeInPath;

	protected Vector3 destPos = Vector3.zero;
	
	//------------------------------------------------------------------------
	public AIGoal_TraverseEdge(AController aCtl, Vector3 tarPos, bool LastEdge): base(aCtl, (int)E_GOALTYPE.TRAVERSE_EDGE)
	{
		destPos = tarPos;
		aSelf = aCtl as AIRobot;
        bLastEdgeInPath = LastEdge;
	}
	
	//------------------------------------------------------------------------
	public override void Activate()
	{
		eStatus		 = E_STATE.Active;
		timeStart    = Time.time;

		Vector3 toTarget = destPos - aSelf.Location;
		timeToReachPos = (toTarget.Size2D()) / (aSelf.TeamHero.MovementComponent.ModifiedMaxSpeed);
		// The last edge is padded by 1.618; other edges by 1.1 to 1.6, because the int
		// Random.Range(0, 6) yields 0 to 5.
		float slack = (bLastEdgeInPath)? 1.618f : (1.1f + 0.1f*Random.Range(0, 6));
		timeToReachPos *= slack;
	}

	//------------------------------------------------------------------------
	public override E_STATE Process()
	{
		activateIfInactive();

		float time = Time.time - timeStart;
		
		if( time > timeToReachPos )
		{
			eStatus = E_STATE.Completed;
		}
		else
		{
			if(bLastEdgeInPath)
			{
				float distSq = (Instigator.Location - destPos).SizeSquared2D();
				if(distSq <= (0.1f))
					eStatus = E_STATE.Completed;
			}
		}

		return eStatus;
	}

	//------------------------------------------------------------------------
	public override void Terminate()
	{
	}

};
