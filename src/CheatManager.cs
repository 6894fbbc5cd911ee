/*
 * Debug keys polled every frame for the local player: 1 and 2 add one or five upgrade levels, 3
 * broadcasts a trade-enter message for it, and 4 makes its team hero invincible; only one key acts
 * per frame.
 */
using UnityEngine;


public class CheatManager : MonoSingleton<CheatManager>
{
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            MonoSingleton<GameManager>.Instance.thisPlayer.UpgradeComp.AddLevels(1);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            MonoSingleton<GameManager>.Instance.thisPlayer.UpgradeComp.AddLevels(5);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Messenger<AIPlayer>.Broadcast(MessageTypes.PlayerTradeEnter, MonoSingleton<GameManager>.Instance.thisPlayer);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            MonoSingleton<GameManager>.Instance.thisPlayer.TeamHero.IsInvincible = true;
        }
    }
}
