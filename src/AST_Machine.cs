using UnityEngine;

public class AST_Machine : AST_Marine
{
    #region Property

    /// <summary>
    /// The marine base adds the general soldier upgrade; the machine upgrade takes the place of
    /// the marine one.
    /// </summary>
    protected override int getMaxHealth()
    {
        int maxHealth = base.getMaxHealth();
        if (null != ReasearchComp)
        {
            maxHealth -= ReasearchComp.MarineUpHP;
            maxHealth += ReasearchComp.MachineUpHP;
        }
        return maxHealth;
    }

    #endregion
} // class
