/*
 * Experience builds up toward the next level. AddExprs carries the leftover through as many levels
 * as it covers, while AddLevels jumps directly. Both finish in doNotifyChanges, which empties
 * experience at the cap and raises the events. For example, at level 1 needing 100, with level 2
 * needing 150, a gain of 280 leaves 180 after the first level and 30 after the second, ending at
 * level 3. One upgrade event then reports 1 to 3.
 */
using UnityEngine;

/// <summary>
/// A controller's experience and level. DataTable.GetLevelExper(L) is the experience that takes
/// level L to L+1; the level stops at MaxLevel, where experience no longer counts.
/// </summary>
public class UpgradeComponent : BaseComponent
{
    public delegate void ENotify_ValueUpgrade(AController thisCtl, int oldValue, int newValue);
    public delegate void ENotify_ValueChanged(AController thisCtl, int Value, int MaxValue);
    public delegate void ENotify_ValueUpdate(AController thisCtl, int Value);
    /// <summary>Once a gain, from the level before it to the level after it.</summary>
    public event ENotify_ValueUpgrade OnNotify_UpgradeLevel;
    public event ENotify_ValueChanged OnNotify_ExpersChanged;
    public event ENotify_ValueUpdate OnNotify_LevelUpdate;

    protected float currExper;

    public int MaxLevel { get; set; }
    public int CurrentLevel { get; protected set; }
    public int CurrentExper { get { return (int)currExper; } }
    public bool IsUpperLimit { get { return CurrentLevel >= MaxLevel; } }

    public void Awake()
    {
        // MaxLevel must be changed after Awake, or it is overwritten here.
        MaxLevel = GlobalConst.MAX_LEVELS;
        CurrentLevel = 1;
    }

    public override void Respawn()
    {
        CurrentLevel = 1;
        currExper = 0f;
    }

    public void AddExprs(float expr)
    {
        if (IsUpperLimit)
            return;

        int oldLevel = CurrentLevel;
        currExper += expr;
        int needExper = Singleton<DataTable>.Instance.GetLevelExper(CurrentLevel);
        // Checking the cap inside the loop keeps the level from passing MaxLevel on a large gain.
        while (!IsUpperLimit && currExper >= needExper)
        {
            currExper -= needExper;
            CurrentLevel++;
            needExper = Singleton<DataTable>.Instance.GetLevelExper(CurrentLevel);
        }
        doNotifyChanges(oldLevel);
    }

    public void AddLevels(int levels)
    {
        if (IsUpperLimit)
            return;

        int oldLevel = CurrentLevel;
        // The level is clamped to MaxLevel, and any stored experience stays as it was.
        CurrentLevel = Mathf.Min(CurrentLevel + levels, MaxLevel);
        doNotifyChanges(oldLevel);
    }

    protected void doNotifyChanges(int oldLevel)
    {
        if (IsUpperLimit)
        {
            // Experience is emptied at the cap so CurrentExper shows 0 there.
            currExper = 0f;
        }

        if (oldLevel < CurrentLevel)
        {
            if (null != OnNotify_UpgradeLevel)
            {
                OnNotify_UpgradeLevel(Controller, oldLevel, CurrentLevel);
            }
            if (null != OnNotify_LevelUpdate)
            {
                OnNotify_LevelUpdate(Controller, CurrentLevel);
            }
        }

        if (null != OnNotify_ExpersChanged)
        {
            // The max value passed is the experience that the current level needs.
            OnNotify_ExpersChanged(Controller, CurrentExper, Singleton<DataTable>.Instance.GetLevelExper(CurrentLevel));
        }
    }
}
