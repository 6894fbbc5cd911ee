/*
 * Drives a neutral-team AI group that patrols a loop of waypoints starting from its spawn spot and
 * breaks off to attack whatever damages it. On respawn it rolls a count for each unit type from
 * AllMaxMins and a random formation from AllFmts. A caller schedules regeneration with
 * SetRegeneration, polls IsReady_Regeneration, then calls DoRegeneration, which moves the group
 * back to its born position and can widen the count ranges for the next spawn.
 */
using UnityEngine;
using System.Collections;

public class AINeutral : AIController {
	[SerializeField]
	protected UnityEngine.Vector3[] AllMaxMins = null;
	[SerializeField]
	protected EFORMATION[] AllFmts;

	//for attack
	[SerializeField]
	protected Vector3[] PatrolPaths = null;
	protected float PatrolWaitTime;
	protected int PatrolWpID;
	/// <summary>
	/// Above zero while a counter-attack is in progress; the patrol loop counts it down and heads
	/// back to the current waypoint when it reaches zero.
	/// </summary>
	protected int PatrolPause;
	[SerializeField]
	protected Color PatrolCR = Color.gray;
	[SerializeField]
	protected bool EnableCaptured = false;
	protected Vector3 PatrolBornPos = Vector3.zero;

	[SerializeField]
	protected float PatrolWaitTimeMax = 5.0f;
	[SerializeField]
	protected float PatrolWaitTimeMin = 2.0f;

	//for resget barrack
	[SerializeField]
	protected bool EnableRegen = true;
	protected float RegenerationElapse = 0;
	[SerializeField]
	protected float RegenMinTime = 10;
	[SerializeField]
	protected float RegenMaxTime = 20;
	[SerializeField]
	protected bool EnableRegenDifficulty = true;
	[SerializeField]
	protected float RegenDifficulty = 1.2f;

	//------------------------------------------------------------------------
	public AINeutral() { }

	public override void Awake()
	{
		base.Awake();
		TeamID = GlobalConst.TEAM_NEUTRAL;		//AI對手ID強制
		TeamColor = PatrolCR;

		PatrolBornPos = Location;
	}
	
	//------------------------------------------------------------------------
	public override void Respawn()
	{
		if (IsPauseAI)
		{
			base.Respawn();

			bCtrlAMode = true;
			PatrolWpID = 0;
			PatrolPause = 0;
			PatrolWaitTime = Random.Range(PatrolWaitTimeMin, PatrolWaitTimeMax);

			if(0 < PatrolPaths.Length)
			{
				// Waypoint 0 is set to the born position, and doPatrolNext overwrites it with the
				// actual location after its 3 second delay.
				PatrolPaths[0] = PatrolBornPos;
				doCheckTeamLeader();
				ForceToPosition(Location);
				StartCoroutine(doPatrolNext());
			}
		}
	}

	public void SetRegeneration(float CurrTime)
	{
		float rnd = Random.Range(RegenMinTime, RegenMaxTime);
		RegenerationElapse = CurrTime + rnd;
	}

	public void DoRegeneration(bool addDiff = true)
	{
		Location = PatrolBornPos;

		if(addDiff && EnableRegenDifficulty)
		{
			if(AllMaxMins != null && 0 < AllMaxMins.Length)
			{
				for(int i = 0; i < AllMaxMins.Length; ++i)
				{
					// Each bound grows by at least 1, or by the RegenDifficulty factor if that is
					// more, then is truncated: with 1.2, x = 3 gives max(4, 3.6) = 4 and x = 10
					// gives max(11, 12) = 12.
					AllMaxMins[i].x = (int)Mathf.Max(AllMaxMins[i].x + 1.0f, AllMaxMins[i].x * RegenDifficulty);
					AllMaxMins[i].y = (int)Mathf.Max(AllMaxMins[i].y + 1.0f, AllMaxMins[i].y * RegenDifficulty);
				}
			}
		}
	}

	public bool IsReady_Regeneration(float CurrTime)
	{
		return (RegenerationElapse <= CurrTime);
	}
	
	//------------------------------------------------------------------------
	protected IEnumerator doPatrolNext()
	{
		yield return new WaitForSeconds(3.0f);
		PatrolPaths[0] = Location;
		while(!IsPauseAI)
		{
			if(0 < PatrolPause)
			{
				--PatrolPause;
				if(0 == PatrolPause)
				{
						AttackToDestination(PatrolPaths[PatrolWpID]);
				}
			}
			else
			{
				++PatrolWpID;
				// Advances cyclically, so with 3 waypoints the index runs 1, 2, 0. A new leg waits
				// 10 s plus PatrolWaitTime.
				PatrolWpID %= PatrolPaths.Length;
				AttackToDestination(PatrolPaths[PatrolWpID]);
				yield return new WaitForSeconds(10.0f);
			}
			yield return new WaitForSeconds(PatrolWaitTime);
		}
	}
	
	//------------------------------------------------------------------------
	protected override void doAgent_TakeDamage(AAgent aAgent, AAgent aDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum)
	{
		base.doAgent_TakeDamage(aAgent, aDamager, dmgAmount, hitLoc, hitMomentum);
		if(null != aDamager)
		{
			if(aAgent.ValidTarget(aDamager))
			{
				// Only the first hit of a pause issues a counter-attack, so repeated hits do not
				// retarget; setting 1 lets the next loop pass resume the patrol.
				bool isPaused = (0 < PatrolPause);
				PatrolPause = 1;
				if(!isPaused)
				{
					AttackToDestination(aDamager.Controller.Location);
				}
			}
		}
	}

	//------------------------------------------------------------------------
	protected override void respawnTacticalGroup()
	{
		if(null != AllMaxMins && 0 < AllMaxMins.Length)
		{
			int nums = 0;
			for(int i = 0; i < AllMaxMins.Length; ++i)
			{
				// The int Random.Range excludes y, so the count lies from x to y - 1.
				// initializeUnits is then filled from its end with each type index repeated z
				// times: counts 2 and 1 give [1, 0, 0].
				AllMaxMins[i].z = Random.Range((int)AllMaxMins[i].x, (int)AllMaxMins[i].y);
				nums += (int)AllMaxMins[i].z;
			}

			initializeUnits = new int[nums];
			for(int i = 0; i < AllMaxMins.Length; ++i)
			{
				for(int j = 0; j < (int)AllMaxMins[i].z; ++j)
				{
					initializeUnits[--nums] = i;
				}
			}
		}

		base.respawnTacticalGroup();
	}

	//------------------------------------------------------------------------
	protected override void respawnTacticalFormation()
	{
		if(null != AllFmts && 0 < AllFmts.Length)
		{
			int rnd = Random.Range(0, AllFmts.Length);
			initializeFMT = AllFmts[rnd];
		}

		base.respawnTacticalFormation();
	}
	
	//------------------------------------------------------------------------
	public void OnDrawGizmos()
	{
		if(null != PatrolPaths && 0 < PatrolPaths.Length)
		{
			int pathLength = PatrolPaths.Length;
			Gizmos.color = Color.green;
			for(int i = 0; i < pathLength - 1; i++) {
				Gizmos.DrawLine(PatrolPaths[i], PatrolPaths[i+1]);
			}
		}
	}
	//------------------------------------------------------------------------
}
