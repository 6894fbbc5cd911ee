/*
 * Keeps a slider at the screen position of a bound Transform every physics step, and lets callers
 * set its range and value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;					// HashSet!

public class HUDPowerBar : MonoBehaviour
{
	protected Transform		bindTrans				= null;
	protected Slider		ValueSider				= null;

	// Call once, when the script has been enabled
	private void Awake()
	{
		ValueSider				= GetComponentInChildren<Slider>();
	}
	//
	//
	//
	public void FixedUpdate()
	{
		if (null != bindTrans)
		{
			this.transform.position    = Camera.main.WorldToScreenPoint(bindTrans.position);
		}
	}
	
	//
	//
	//
	public void BindTarget(Transform inTarget)
	{
		// inTarget must not be null. On a Transform, .transform returns the same object.
		bindTrans							= inTarget.transform;
	}

    public void CompareAndSetMaxValue(float val)
    {
        // Writes only when the maximum differs, so calling this every frame leaves the slider
        // untouched when nothing changed.
        if (ValueSider.maxValue != val)
        {
            ValueSider.maxValue = val;
        }
    }

	public void SetMaxValue(float val)
	{
		ValueSider.maxValue     = val;
	}
	
	public void SetValue(float val)
	{
		// The slider clamps its value to its range, so a larger maximum must be set before a
		// larger value.
		ValueSider.value					= val;
	}

    public void UpdateValue(int currValue)
    {
		SetValue(currValue);
    }

    public void ShowValue(bool isShow = true)
    {
        gameObject.SetActive(isShow);
		if (isShow && null != bindTrans)
		{
			// Snapping on show stops the bar from appearing for a step at its last position.
			this.transform.position    = Camera.main.WorldToScreenPoint(bindTrans.position);
		}
    }
}
