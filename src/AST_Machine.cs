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
        int hPHealth = base.getMaxHealth();
        if (null != ReasearchComp)
        {
            hPHealth -= ReasearchComp.MarineUpHP;
            hPHealth += ReasearchComp.MachineUpHP;
        }
        return hPHealth;
    }

    #endregion
} // class
