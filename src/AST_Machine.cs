using UnityEngine;

public class AST_Machine : AST_Marine
{
    #region Property

    /// <summary>
    /// Adds the general soldier and machine-specific health upgrades.
    /// </summary>
    protected override int getMaxHealth()
    {
        int hPHealth = base.getMaxHealth();
        if (null != ReasearchComp)
        {
            hPHealth += ReasearchComp.SoldierHPUP;
            hPHealth += ReasearchComp.MachineUpHP;
        }
        return hPHealth;
    }

    #endregion
} // class
