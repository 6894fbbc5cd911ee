/*
 * Links an AI robot to its upgrade and research components, and makes its trade and research
 * choices. AttachTo caches both components and subscribes to level-up events; DeattachFrom undoes
 * this. Each level gained leads to doChooseOneUpgrade, which takes the first usable slot of the
 * shuffled research modifier and hands that id to the robot's DoResearch. The trade methods read
 * entries from the trade data table by id and pass each entry's unit ids and counts to the robot's
 * DoTrade.
 */
using UnityEngine;

// AIRobot升級組件
public class AIUpgradeComponent : MonoEnhance {
	protected UpgradeComponent upgradeComp;
	protected ReasearchComponent reasearchComp;
	
	public AIRobot Controller { get; private set; }
	
	
	/// <summary>
	/// Must run before DeattachFrom or any research pick, because those dereference upgradeComp,
	/// reasearchComp and Controller.
	/// </summary>
	public void AttachTo(AIRobot thisCtl) {
		Controller = thisCtl;
		upgradeComp = thisCtl.UpgradeComp;
		reasearchComp = thisCtl.ReasearchComp;
		upgradeComp.OnNotify_UpgradeLevel += new UpgradeComponent.ENotify_ValueUpgrade(OnNotify_UpgradeLevel);
	}

	public void DeattachFrom() {
		// A fresh delegate instance still unsubscribes, because C# delegate equality compares the
		// target and the method.
		upgradeComp.OnNotify_UpgradeLevel -= new UpgradeComponent.ENotify_ValueUpgrade(OnNotify_UpgradeLevel);
		reasearchComp = null;
		upgradeComp = null;
		Controller = null;
	}

	
	public void Respawn() {
		
	}
	
	//-----
	

	// 交易作弊
	public void DoTradeCheat(AIRobot aRobot, EREASEARCH_UPGRADE aID) {
		// Enum values of 0 or below are ignored. Unlike the other DoTrade overloads, this one
		// reshuffles and then trades without asking CanTrade first.
		int propID = (int)aID;
		if (0 < propID) {
			// 貿易修改器
			TTrade_Modifier tradeModifier = aRobot.TradeModifier;
			
			// Reshuffles the trade slots by the current rating.
			tradeModifier.ApplyShuffle(aRobot.GetMaxSoldierRating());
			TTrade_TPropertys tpty = Singleton<TTrade_DataTable>.Instance.PropsTable[propID];
			aRobot.DoTrade(tpty.UnitID, tpty.UnitNums, tpty.MakeUnitID, tpty.MakeUnitNums);
		}
	}
	
	// 交易
	public void DoTrade(AIRobot aRobot) {
		// 貿易修改器.>lv1
		TTrade_Modifier tradeModifier = aRobot.TradeModifier;
		// Each pass skips empty slots (-1) and reshuffles before it reads the table. Only the
		// first entry the robot can afford is traded; then the loop stops.
		for(int i=0; i<GlobalConst.MAX_TRADE; ++i) {
			int propID = tradeModifier.AllUplvlMap[i];
			if (-1 == propID) {
				continue;
			}				

			// 重排洗牌貿易項目
			tradeModifier.ApplyShuffle(aRobot.GetMaxSoldierRating());
			TTrade_TPropertys tpty = Singleton<TTrade_DataTable>.Instance.PropsTable[propID];
			if (aRobot.CanTrade(tpty.UnitID, tpty.UnitNums, tpty.MakeUnitID)) {
				aRobot.DoTrade(tpty.UnitID, tpty.UnitNums, tpty.MakeUnitID, tpty.MakeUnitNums);
				break;	// 跳離協成, 繼續下個strategy行動.
			}
		}
	}
	
	// 指定交易
	public void DoTrade(AIRobot aRobot, EREASEARCH_UPGRADE aID) {
		// Traded only when the id is positive and CanTrade accepts it; otherwise nothing happens.
		int propID = (int)aID;
		if (0 < propID) {
			TTrade_TPropertys tpty = Singleton<TTrade_DataTable>.Instance.PropsTable[propID];
			if (aRobot.CanTrade(tpty.UnitID, tpty.UnitNums, tpty.MakeUnitID)) {
				aRobot.DoTrade(tpty.UnitID, tpty.UnitNums, tpty.MakeUnitID, tpty.MakeUnitNums);
			}
		}
	}

	
	// 研究
	public void DoReasearch(AIRobot aRobot) {
		// 隨機抽選1種研究升級
		doChooseOneUpgrade();
	}
	
	//-----
	
	// 升級事件通知
	protected void OnNotify_UpgradeLevel(AController thisCtl, int oldValue, int newValue) {
		// Levels from 5 to 8 give three upgrade picks, one for each level gained.
		for(int i=(oldValue + 1); i<=newValue; ++i) {
			// 隨機抽選1種研究升級
			doChooseOneUpgrade();
		}
	}
	
	/// <summary>
	/// Takes the first slot that is neither empty (-1) nor MEDIC_LV1, so the pick is only as random
	/// as the last shuffle. If every slot is empty or excluded, nothing is researched.
	/// </summary>
	protected void doChooseOneUpgrade() {
		TReasearch_Modifier reaModifier = reasearchComp.Modifier;
		for(int i=0; i<GlobalConst.MAX_REASEARCH; ++i) {
			int propId = reaModifier.AllUplvlMap[i];
			if (-1 == propId) {
				continue;
			}
			
			if ((int)EREASEARCH_UPGRADE.MEDIC_LV1 == propId) {
				continue;
			}
			
			doResearchUpgrade(i, propId);
			break;	// 跳離協成, 繼續下個strategy行動.
		}
	}
	
	/// <summary>
	/// The item is removed and the slots reshuffled before the controller applies the research, so
	/// the next pick sees the updated modifier.
	/// </summary>
	protected void doResearchUpgrade(int slot, int propID) {
		TReasearch_Modifier reaModifier = reasearchComp.Modifier;
		
		// 移除此項目
		reaModifier.TryRemove(slot, propID);
		// 重新洗牌
		reaModifier.ApplyShuffle();
		
		TReasearch_TPropertys tpty = Singleton<TReasearch_DataTable>.Instance.PropsTable[propID];
		Controller.DoResearch(propID);
	}
}
