// Stand-in for Umeng's game analytics: a service, not rebuilt; each call is one log line.
using UnityEngine;

namespace Umeng
{
    public class GA
    {
        public static void StartLevel(string level)
        {
            Debug.Log("[Umeng] start level " + level);
        }

        public static void FinishLevel(string level)
        {
            Debug.Log("[Umeng] finish level " + level);
        }
    }
}
