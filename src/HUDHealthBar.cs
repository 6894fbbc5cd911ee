/*
 * Tracks one ATargetable's health. BindTarget subscribes UpdateHealth to the target's
 * health-changed event. Each change shows the bar for 1.5 seconds, or pins it while health is at
 * or below HEALTH_LOW_RATE, and blinks the fill through a TweenAlpha for 1.5 seconds. FixedUpdate
 * follows the target on screen, syncs the slider maximum and ends both timers. Hiding deactivates
 * the GameObject, which also stops FixedUpdate until SetHealth shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;					// HashSet!

// Health bar of actors!
public class HUDHealthBar : MonoBehaviour {

	// NPC UI
	[SerializeField]
	protected bool			NeedTrans				= true;


	// UI members cache...
	protected Text			NameText				= null;
	protected Slider		HealthSider				= null;
    private TweenAlpha      HealthTweenAlpha        = null;
    protected Image         HealthFilled            = null;
	//
	//
	//
	protected ATargetable	bindTarget				= null;
	protected Transform		bindTrans				= null;

	protected Vector3		prevTransPos			= Vector3.one * -1000;
    //
    bool                    isAlwaysShow            = false;
    float                   showEndTime             = 0;
    bool                    isHealthShow            = false;
    //
    bool                    isHealthBlink           = false;
    float                   blinkEndTime            = 0;
	
	// Call once, when the script has been enabled
	private void Awake()
	{
		NameText 				= GetComponentInChildren<Text>();
		HealthSider				= GetComponentInChildren<Slider>();
        // Awake needs a Slider child whose TweenAlpha sits on the fill Image. The blink tween
        // starts disabled.
        HealthTweenAlpha        = HealthSider.GetComponentInChildren<TweenAlpha>();
        HealthFilled            = HealthTweenAlpha.gameObject.GetComponent<Image>();
        HealthTweenAlpha.enabled = false;
	}
	//
	//
	//
	public void FixedUpdate()
	{
        if (null == bindTarget)
        {
            return;
        }

        if (isHealthShow)
        {
            // Transform position!
            if (NeedTrans)
            {
                // The bar moves only when NeedTrans is set; otherwise it keeps its placed
                // position.
                this.transform.position     = Camera.main.WorldToScreenPoint(bindTrans.position);
            }

            //
            if (!isAlwaysShow && Time.time >= showEndTime)
            {
                isHealthShow                = false;
                showEndTime                 = 0;
                gameObject.SetActive(false);
            }

            // A changed target maximum is copied in and the colour is recomputed, because the
            // ratio changes with it.
            if (null != HealthSider && HealthSider.maxValue != bindTarget.MaxHealth)
            {
                HealthSider.maxValue        = bindTarget.MaxHealth;
                doUpdateHealthColor();
            }
        }

        //
        if (isHealthBlink && Time.time >= blinkEndTime)
        {
            isHealthBlink                   = false;
            blinkEndTime                    = 0;
            HealthTweenAlpha.enabled        = false;
        }
    }
	
	//
	//
	//
	public void BindTarget(ATargetable inTarget)
	{
        // Unsubscribing from the previous target first stops its later health changes from driving
        // this bar.
        ATargetable prevTarget              = bindTarget;
        if (null != prevTarget)
        {
            prevTarget.OnNotify_HealthChanged -= UpdateHealth;
        }

		bindTarget							= inTarget;
		bindTrans							= (null != inTarget) ? inTarget.transform : null;

        if (null != bindTarget)
        {
			bindTarget.OnNotify_HealthChanged += UpdateHealth;
			if (null != HealthSider)
			{
				// The maximum is set before any value because the slider clamps its value to its
				// range.
				HealthSider.maxValue		= bindTarget.MaxHealth;
			}
			// Passing 0 as the old value forces the change path. For example, with max 100 and
			// health 30 the bar is pinned, shows 30, turns red and blinks. A target already at 0
			// health skips this.
			UpdateHealth(0, bindTarget.Health);
		}
	}
	//
	//
	//
	public void SetName(string inName) 
	{
		if (null != NameText)
		{
			NameText.text					= inName;
		}
	}
    //
    public void SetAlwaysShow(bool isShow = true)
    {
        isAlwaysShow                        = isShow;
        // Needs a bound target. It re-reads that target's health, which shows the bar and restarts
        // its 1.5-second window.
        SetHealth(bindTarget.Health);
    }

	public void SetRedName()
	{
		if (null != NameText)
		{
			NameText.color					= Color.red;
		}
	}
	
	public void SetHealth(float val)
	{
        if (null == HealthSider)
        {
            // The slider is fetched here in case this runs before Awake has cached it.
            HealthSider                     = GetComponentInChildren<Slider>();
        }

		HealthSider.value					= val;
        doShowHealth();
	}

    public void UpdateHealth(int oldHealth, int currHealth)
    {
        // Unchanged health, and health at or below 0, leave the bar as it is.
        if (oldHealth != currHealth)
        {
            if (0 < currHealth)
            {
                // maxValue is a float, so this is float division. For example, 70 of 100 gives
                // 0.7: the bar is not pinned and shows for 1.5 seconds. The shown value comes from
                // the target's Health, not from currHealth.
                float rate      = currHealth / HealthSider.maxValue;
                SetAlwaysShow(rate <= GlobalConst.HEALTH_LOW_RATE);
                
                doBlinkHealth();
            }
        }
    }

    protected void doUpdateHealthColor()
    {
        float rate              = HealthSider.value / HealthSider.maxValue;
        // A ratio of exactly 0.4 is yellow here, even though UpdateHealth pins the bar at that
        // ratio.
        if (rate < GlobalConst.HEALTH_LOW_RATE)
        {
            HealthFilled.color  = Color.red;
            doBlinkHealth();
        }
        else if (rate < GlobalConst.HEALTH_MIDDLE_RATE)
        {
            HealthFilled.color  = Color.yellow;
        }
        else
        {
            HealthFilled.color  = Color.green;
        }
    }

    protected void doShowHealth(bool isShow = true)
    {
        isHealthShow            = isShow;
        gameObject.SetActive(isShow);
        // Each show restarts the 1.5-second window from now.
        showEndTime             = (isShow) ? Time.time + 1.5f : 0;
		if (isShow)
		{
			doUpdateHealthColor();
			if (null != bindTarget && NeedTrans)
			{
				this.transform.position    = Camera.main.WorldToScreenPoint(bindTrans.position);
			}
		}
    }

    public void doBlinkHealth(bool isBlink = true)
    {
        // The tween is enabled only when no blink is running. A repeated call just moves
        // blinkEndTime to 1.5 seconds from now.
        if (!isHealthBlink)
        {
            HealthTweenAlpha.enabled        = true;
        }

        isHealthBlink                       = isBlink;
        blinkEndTime                        = (isBlink) ? Time.time + 1.5f : 0;
    }
}
