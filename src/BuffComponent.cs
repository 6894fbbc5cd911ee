/*
 * A base for buffs on a soldier. It records the instigator while attached and detaches on destroy
 * if still attached, so subclasses can revert their changes.
 */
using UnityEngine;

// buff組件介面
public abstract class BuffComponent : MonoEnhance {
	protected bool hasAttach = false;

	// 附加者
	public ASoldier Instigator { get; private set; }
	
	
	protected BuffComponent() {
	}
	
	//-----
	
	public void OnDestroy() {
		if (hasAttach) {
			DeattachFrom();
		}
	}
	
	//-----
	
	// 附加Buff
	public virtual void AttachTo(ASoldier aAgent) {
		Instigator = aAgent;
		hasAttach = true;
	}

	// 移除Buff
	public virtual void DeattachFrom() {
		Instigator = null;
		hasAttach = false;
	}
}
