/*
 * Picks AI upgrade choices from two inspector-configured tables. SchoolUpgrade supplies a whole
 * strategy list chosen at random, and CheatUpgrade supplies a single pick for a given level.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIUpgradeManager : MonoSingleton<AIUpgradeManager>
{
    [System.Serializable]
    public class TSchoolList
    {
        public List<EREASEARCH_UPGRADE> Elems;
    }

    [System.Serializable]
    public class TSchoolElems
    {
        public int Level;
        public EREASEARCH_UPGRADE Priority;
        public EREASEARCH_UPGRADE[] Upgrades;
    }

    
    public TSchoolList[] SchoolUpgrade = null;
    public TSchoolElems[] CheatUpgrade = null;


    public List<EREASEARCH_UPGRADE> GetSchoolUpgrade(AIController Controller)
    {               
        // An empty SchoolUpgrade array gives null instead of a list.
        if(0 < SchoolUpgrade.Length)
        {
            int randomStrategy = Random.Range(0, SchoolUpgrade.Length);
            return SchoolUpgrade[randomStrategy].Elems;
        }

        return null;
    }

    public int GetCheatUpgrade(int currLevel)
    {
        int toMax = CheatUpgrade.Length;

        for(int i=0; i!= toMax; ++i)
        {
            if(CheatUpgrade[i].Level == currLevel )
            {
				// Integer Random.Range never returns 10, so results 0 to 2 out of 0 to 9 give a
				// 3-in-10 chance of a random upgrade; otherwise the level's Priority is returned.
				if( 2 >= Random.Range(0, 10) )	
				{
					int randomStrategy = Random.Range(0, CheatUpgrade[i].Upgrades.Length);
					return (int)CheatUpgrade[i].Upgrades[randomStrategy];
				}
				else
				{
					return (int)CheatUpgrade[i].Priority;
				}               
            }
        }

        // This is reached only when no entry's Level matches currLevel; when several match, the
        // first one wins.
        return 0;
    }
}
