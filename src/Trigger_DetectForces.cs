/*
 * Runs a capture zone. It counts the living heroes inside the trigger per team and runs the ESTATE
 * state machine, whose transitions are animated by coroutines that drive two sliders and their
 * images. Each time a tracked hero enters, leaves or dies, the teams are recounted: one team
 * present starts occupation, none present starts release, and two or more start conflict. Every
 * transition stops running coroutines before starting a new one, so only one animation writes the
 * sliders. The coroutines commit TeamID, TeamColor and the final state only when they finish, and
 * then raise the occupied or lost event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class Trigger_DetectForces : MonoEnhance
{
	public enum ESTATE
	{
		LOSTED = 0x0,		// 已丢失
		LOSTING,			// 即将丢失回等待
		OCCUPY,				// 准备占领
		OCCUPIED,			// 已占领
		CONFLICTING,		// 冲突中
	}

	public delegate void ENotify_ByOccupied(AIController aiCtl);
	public delegate void ENotify_LostOccupied();
	public event ENotify_ByOccupied OnNotify_ByOccupied;	// 占领回调
	public event ENotify_LostOccupied OnNotify_LostOccupied;// 丢失回调
	public event ENotify_LostOccupied OnNotify_Conflicting;// 冲突回调

	/// <summary>
	/// Moves to OCCUPY, LOSTING or CONFLICTING as soon as a transition starts. It reaches OCCUPIED
	/// or LOSTED only when the matching coroutine completes.
	/// </summary>
	protected ESTATE CurrState = ESTATE.LOSTED;	// 默认状态

	[SerializeField]
	protected Slider Influence0;	// 绑定进度条0 -> 当前势力
	[SerializeField]
	protected Slider Influence1;	// 绑定进度条1 -> 新的势力
	[SerializeField]
	protected Image InfluenceImage0;// 绑定图片0 -> 当前势力
	[SerializeField]
	protected Image InfluenceImage1;// 绑定图片1 -> 新的势力
	protected bool HasInfluence = false;

	public bool EnableLost = true;// 是否允许占领丢失

	/// <summary>
	/// Holds each hero at most once. Its order matters because getOccupiedForce reports the first
	/// entry.
	/// </summary>
	public List<AAgent> EnterHeros;
	/// <summary>
	/// Maps team ID to the number of its heroes inside. Entries are removed at zero, so Keys.Count
	/// equals the number of teams present.
	/// </summary>
	protected Dictionary<int, int> InfoForces;
	/// <summary>
	/// TeamID is committed only at the end of an occupy or lost coroutine, while CurrTeamID changes
	/// as soon as a transition starts.
	/// </summary>
	protected int TeamID = -1;		// 变更阵营环境目标TriggerZone的所属阵营，-1=无
	protected int CurrTeamID = -1;	// 当前TriggerZone的实际阵营
	protected Color TeamColor = Color.gray;	// 阵营对应颜色

	#region MonoBehaviour Methods
	private void Awake()
	{
		EnterHeros = new List<AAgent>();
		InfoForces = new Dictionary<int, int>();
	}

    private void OnTriggerEnter(Collider collider)
	{
		AAgent aAgent = collider.GetComponent<AAgent>();
		if(null != aAgent && aAgent.IsAlive && aAgent.IsHero)
		{
			doHeroEnter(aAgent);
		}
	}
	
	/// <summary>
	/// Exit does not check IsAlive, so a dead hero still listed here is unregistered too.
	/// </summary>
	private void OnTriggerExit(Collider collider)
	{
		AAgent aAgent = collider.GetComponent<AAgent>();
		if(null != aAgent && aAgent.IsHero)
		{
			doHeroLeave(aAgent);
		}
	}
	#endregion

	protected void doHeroEnter(AAgent agent)
	{
		if(null != agent && agent.IsAlive && agent.IsHero)
		{
			int tmID = agent.TeamID;
			int fCount = 0;
			// Each hero registers once, subscribes to death and joins EnterHeros; the count keeps
			// its team present until the last of them leaves.
			if( !EnterHeros.Contains(agent) )
			{
				// For a team not yet present, TryGetValue leaves fCount at 0, so the first hero
				// creates the entry with a count of 1.
				InfoForces.TryGetValue(tmID, out fCount);
				InfoForces[tmID] = fCount + 1;	// 注册人数
				
				// 监听死亡
				ATargetable.ENotify_TargetEvent onDied = onNotifyAgentDied;
				// The combined delegate invokes this zone's handler first and then the agent's
				// existing handlers. Leave removes the handler again with -=.
				onDied += agent.OnNotify_TargetDied;
				agent.OnNotify_TargetDied = onDied;
				
				EnterHeros.Add(agent);
				doValidationForce();
			}
		}
	}

	protected void doHeroLeave(AAgent agent)
	{
		if(null != agent)
		{
			int tmID = agent.TeamID;
			int fCount = 0;
			// A hero that was never registered, or whose team has no count, is ignored.
			if( EnterHeros.Contains(agent) && InfoForces.TryGetValue(tmID, out fCount) )
			{
				InfoForces[tmID] = InfoForces[tmID] - 1;
				if( 0 >= InfoForces[tmID] ) InfoForces.Remove(tmID);
				
				// 注销监听
				agent.OnNotify_TargetDied -= onNotifyAgentDied;
				
				EnterHeros.Remove(agent);
				doValidationForce();
			}
		}
	}

	protected void onNotifyAgentDied(ATargetable thisTarget, ATargetable thisKiller)
	{
		AAgent aAgent = thisTarget.GetComponent<AAgent>();
		if(null != aAgent && aAgent.IsHero)
		{
			doHeroLeave(aAgent);
		}
	}

	protected void doValidationForce()
	{
		// For example, two heroes of one team and one of another give two keys, which is a
		// conflict.
		int forceCount = InfoForces.Keys.Count;
		if(1 == forceCount){
			doValidation_Occupied();
			return;
		}
		else if(0 == forceCount){
			doValidation_AllLost();
			return;
		}
		else{
			doValidation_Conflicting();
			return;
		}
	}

	protected void doValidation_Conflicting()
	{
		// A contested zone that is LOSTED or LOSTING ignores the conflict. Otherwise CurrTeamID
		// falls back to the committed owner (or -1), and the running animation stops, leaving the
		// sliders where they were.
		if(CurrState == ESTATE.OCCUPIED || CurrState == ESTATE.OCCUPY)
		{
			CurrState = ESTATE.CONFLICTING;
			CurrTeamID = TeamID;
			
			base.StopAllCoroutines();
			
			if(null != OnNotify_Conflicting){
				OnNotify_Conflicting();
			}
		}
	}

	protected void doValidation_AllLost()
	{
		// With EnableLost false, an emptied zone keeps its state, and any running occupy animation
		// continues to completion.
		if( CurrState == ESTATE.OCCUPIED||CurrState == ESTATE.OCCUPY )
		{
			if( EnableLost )
			{
				bool isOccupyed = (ESTATE.OCCUPIED == CurrState);
				
				CurrState = ESTATE.LOSTING;
				CurrTeamID = -1;
				
				base.StopAllCoroutines();
				base.StartCoroutine( doForce_Occupy2Lost(isOccupyed) );// 插值坐标
			}
		}
	}

	protected AIController getOccupiedForce()
	{
		if(0 < EnterHeros.Count)
		{
			// With one team present, every listed hero shares that team. The event, however,
			// receives the first hero's controller.
			return EnterHeros[0].Controller;
		}
		
		return null;
	}

	protected void doValidation_Occupied()
	{
		AIController aiCtl = getOccupiedForce();
		if(null == aiCtl){ return; }
		
		// With losing disabled, any single-team recount while OCCUPIED replays the fill and raises
		// the occupied event again, even for the same team. With EnableLost true, an OCCUPIED zone
		// ignores such recounts.
		if( !EnableLost && CurrState == ESTATE.OCCUPIED )	// 重复占领直接占领
		{
			CurrTeamID = aiCtl.TeamID;
			
			base.StopAllCoroutines();
			base.StartCoroutine( doForce_Occupy2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor) );
			return;
		}
		
		if(ESTATE.LOSTED == CurrState)
		{
			CurrState = ESTATE.OCCUPY;
			CurrTeamID = aiCtl.TeamID;
			
			base.StopAllCoroutines();
			base.StartCoroutine( doForce_Lost2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor) );
		}
		else if(CurrState == ESTATE.LOSTING)
		{
			CurrState = ESTATE.OCCUPY;
			CurrTeamID = aiCtl.TeamID;
			
			base.StopAllCoroutines();
			base.StartCoroutine( doForce_Losting2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor) );
		}
		else if(CurrState == ESTATE.CONFLICTING)
		{
			// When a committed owner exists and the remaining team differs, a takeover animates.
			// When the remaining team is the owner, only the state changes to OCCUPY and no
			// animation starts.
			CurrState = ESTATE.OCCUPY;
			if(TeamID != -1)	// 之前为占领的，存在阵营转换 
			{
				if(TeamID == CurrTeamID && CurrTeamID != aiCtl.TeamID)
				{
					CurrTeamID = aiCtl.TeamID;
					
					base.StopAllCoroutines();
					base.StartCoroutine( doForce_Occupy2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor) );
				}
			}
			else
			{
				CurrTeamID = aiCtl.TeamID;
			
				base.StopAllCoroutines();
				base.StartCoroutine( doForce_Losting2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor) );
			}
		}
	}

	protected IEnumerator doForce_Lost2Occupy(AIController aiCtl, int tID, Color tCR)	// 0 -> N
	{
		Influence1.value = 0;	// -> Init
		Influence1.maxValue = 1;
		InfluenceImage1.color = tCR;
		// If tID is already the committed owner, the fill is skipped. Otherwise slider 1 gains
		// 0.05 every 0.08 s, so 20 steps take about 1.6 s.
		while( TeamID != tID && Influence1.value < Influence1.maxValue )
		{
			Influence1.value += 0.05f;
			
			yield return new WaitForSeconds(0.08f);
		}
		
		// Swap Influence
		Influence0.value = 1;
		Influence0.maxValue = 1;
		InfluenceImage0.color = tCR;
		
		// Occupy Status
		TeamID = CurrTeamID;
		TeamColor = tCR;
		CurrState = ESTATE.OCCUPIED;
		
		if(null != OnNotify_ByOccupied)
		{
			OnNotify_ByOccupied(aiCtl);
		}
	}

	/// <summary>
	/// First blends image 1 to the new color in four 0.25 steps, but only if slider 1 has fill and
	/// a different color. Then it fades image 0 to gray and tops up slider 1 from its current
	/// value. For example, a drain stopped at 0.4 needs 12 steps, about 0.96 s.
	/// </summary>
	protected IEnumerator doForce_Losting2Occupy(AIController aiCtl, int tID, Color tCR)// New -> Current
	{
		{
			Influence1.maxValue = 1;
			if(0 < Influence1.value && InfluenceImage1.color != tCR)
			{
				float lerpFactor = 0;
				Color backColor = InfluenceImage1.color;
				do
				{
					lerpFactor += 0.25f;
					InfluenceImage1.color = Color.Lerp(backColor, tCR, lerpFactor);
					
					// Each of the four color steps waits LERP_COLOR_TIME, so a full blend takes
					// four times that.
					yield return new WaitForSeconds(GlobalConst.LERP_COLOR_TIME);
				}
				while(lerpFactor < 1);
			}
			
			Influence0.maxValue = 1;
			if(InfluenceImage0.color != Color.gray)
			{
				float lerpFactor = 0;
				Color backColor = InfluenceImage0.color;
				do
				{
					lerpFactor += 0.25f;
					InfluenceImage0.color = Color.Lerp(backColor, Color.gray, lerpFactor);
				
					yield return new WaitForSeconds(GlobalConst.LERP_COLOR_TIME);
				}
				while(lerpFactor < 1);
			}
			
			// Swap Influence
			while( Influence1.value < 1 )
			{
				Influence1.value += 0.05f;
				
				yield return new WaitForSeconds(0.08f);
			}
			
			// Occupy Status
			TeamID = CurrTeamID;
			TeamColor = tCR;
			CurrState = ESTATE.OCCUPIED;
			
			if(null != OnNotify_ByOccupied)
			{
				OnNotify_ByOccupied(aiCtl);
			}
		}
	}

	/// <summary>
	/// Sets slider 0 full and fades its image to gray in four steps. Then it drains slider 1 by
	/// 0.05 every 0.08 s, about 1.6 s from full, and finally clears ownership and raises the lost
	/// event.
	/// </summary>
	protected IEnumerator doForce_Occupy2Lost(bool isOccupyed)		// 2/3 -> 1
	{
		Color needCR = Color.gray;
		
		// Swap Influence
		Influence0.value = 1;
		Influence0.maxValue = 1;
		if(InfluenceImage0.color != needCR)
		{
			float lerpFactor = 0;
			Color backColor = InfluenceImage0.color;
			do
			{
				lerpFactor += 0.25f;
				InfluenceImage0.color = Color.Lerp(backColor, needCR, lerpFactor);
				
				yield return new WaitForSeconds(GlobalConst.LERP_COLOR_TIME);
			}
			while(lerpFactor < 1);
		}
		
		Influence1.maxValue = 1;
		// If a hero enters during this drain, Losting2Occupy resumes from the fill left here.
		while( Influence1.value > 0 )
		{
			Influence1.value -= 0.05f;
			
			yield return new WaitForSeconds(0.08f);
		}

		// Lost Status
		TeamID = -1;
		TeamColor = Color.gray;
		CurrState = ESTATE.LOSTED;
		
		if(null != OnNotify_LostOccupied)
		{
			OnNotify_LostOccupied();
		}
	}

	/// <summary>
	/// Always restarts slider 1 from 0 in the new color, whatever its current fill, and then sets
	/// slider 0 full in that color.
	/// </summary>
	protected IEnumerator doForce_Occupy2Occupy(AIController aiCtl, int tID, Color tCR)
	{
		// Swap Influence
		Influence1.value = 0;	// -> Init
		Influence1.maxValue = 1;
		InfluenceImage1.color = tCR;
		while( Influence1.value < Influence1.maxValue )
		{
			Influence1.value += 0.05f;
			
			yield return new WaitForSeconds(0.08f);
		}
		
		Influence0.value = 1;
		Influence0.maxValue = 1;
		InfluenceImage0.color = tCR;
		
		// Occupy Status
		TeamID = CurrTeamID;
		TeamColor = tCR;
		CurrState = ESTATE.OCCUPIED;
		
		if(null != OnNotify_ByOccupied)
		{
			OnNotify_ByOccupied(aiCtl);
		}
	}
}
