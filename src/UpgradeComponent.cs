using UnityEngine;

// Skeleton: finished under issue 5.
public class UpgradeComponent : BaseComponent
{
    public delegate void ENotify_ValueUpgrade(AController thisCtl, int oldValue, int newValue);
    public delegate void ENotify_ValueChanged(AController thisCtl, int Value, int MaxValue);
    public delegate void ENotify_ValueUpdate(AController thisCtl, int Value);
    public event ENotify_ValueUpgrade OnNotify_UpgradeLevel;
    public event ENotify_ValueChanged OnNotify_ExpersChanged;
    public event ENotify_ValueUpdate OnNotify_LevelUpdate;

    public int MaxLevel { get; set; }
    public int CurrentLevel { get; protected set; }
    public int CurrentExper { get; protected set; }
    public bool IsUpperLimit { get { return CurrentLevel >= MaxLevel; } }

    public override void Respawn()
    {
    }

    public void AddExprs(float expr)
    {
    }

    public void AddLevels(int levels)
    {
    }
}
