/*
 * A support unit that spends power to revive soldiers instead of attacking. On each FixedUpdate,
 * doCheckSpell decides whether to start, continue, cancel or complete a cast. A cast needs enough
 * power, a non-empty AllTS_Self or AllTS_Other list and room under the troop limit, and it
 * completes SpellTime seconds after it starts. Completion converts power into revives, and a new
 * cast begins on a later tick while the conditions hold.
 */
using UnityEngine;

public class AST_God : AST_PowerBase
{
    [SerializeField]
    protected SpriteRenderer SpellLight;

    [SerializeField]
    protected TweenScale TSLight;

    [SerializeField]
    protected int ReviveAmount = 3;

    protected float nextCastTime;

    [SerializeField]
    protected float SpellTime = 3f;

    protected bool inCasting;

    public override void Respawn()
    {
        base.Respawn();

        nextCastTime = 0;
        inCasting = false;
        TSLight.enabled = false;
        SpellLight.enabled = false;
    }

    protected override void doDying(GameObject dmgCauser, Vector3 hitLoc, Vector3 hitMomentum)
    {
        base.doDying(dmgCauser, hitLoc, hitMomentum);
        stopCasting();
    }

    protected override void doTakeAimAndShoot()
    {
        // Don't need AttackTarget
        doCheckSpell();
    }

    protected void doCheckSpell()
    {
        // Conditions are checked in order, and the first three cancel any cast, so losing power,
        // list entries or troop room mid-cast aborts it without reviving.
        if(MinPower > currPower && 0 <= currPower)
        {
            stopCasting();
        }
        else if (0 >= Controller.AllTS_Self.Count && 0 >= Controller.AllTS_Other.Count)
        {
            stopCasting();
        }
        else if (Controller.IsUpperLimit_Troops)
        {
            stopCasting();
        }
        else if (!inCasting)
        {
            startCasting();
        }
        else if (inCasting && nextCastTime <= Time.time)
        {
            // Completion is followed by stopCasting so the light resets and the next tick begins a
            // fresh cast.
            finishedCasting();
            stopCasting();
        }
    }

    protected void stopCasting()
    {
        if (inCasting)
        {
            TSLight.ResetToBeginning();
            TSLight.enabled = false;
            SpellLight.enabled = false;
            inCasting = false;
        }
    }

    protected void startCasting()
    {
        if (!inCasting)
        {
            SpellLight.enabled = true;
            TSLight.enabled = true;
            TSLight.ResetToBeginning();
            nextCastTime = Time.time + SpellTime;
            inCasting = true;
        }
    }

    protected void finishedCasting()
    {
        // With 35 power, MinPower 10 and ReviveAmount 3, integer division gives 3 affordable
        // revives, capped at 3; if ReviveSoldier reports success, 30 power is spent. Its first
        // argument is true only when AllTS_Other is empty.
        int useAmount = ReviveAmount + (null != ReasearchComp ? ReasearchComp.GodUpAmount : 0);

        // custom logic
        int expAmount = currPower / MinPower;
        expAmount = Mathf.Min(expAmount, useAmount);

        // check Other
        bool hasOtherTombs = 0 < Controller.AllTS_Other.Count;

        bool rzSpell = Controller.ReviveSoldier(!hasOtherTombs, expAmount);
        if (rzSpell)
        {
            Power -= MinPower * expAmount;
        }
    }

    #region Property

    protected override int getMaxPower()
    {
        return base.getMaxPower() +
            (null != ReasearchComp ? ReasearchComp.GodUpMP : 0);
    }

    protected override int getRegenAmount()
    {
        return base.getRegenAmount() +
            (null != ReasearchComp ? ReasearchComp.GodUpRegen : 0);
    }

    #endregion
} // class
