/*
 * Forwards game events to three analytics backends: Umeng, TalkingData and Unity Analytics.
 * InitReport must run once before anything is sent; until then isInit is false and every report
 * method, directly or through reportUMEvent, returns without sending. Map events use currMap, set
 * through SetCurrMap, as their event id or label, so the map should be set before a level starts.
 * doGameStart_Report and doGameOver_Report build the same "lv-" mission id from the play count,
 * pairing a level start with its finish.
 */
using UnityEngine;
using System;

/// <summary>
///
/// 
/// GameAnalytics Report！
/// 
/// </summary>
public class GameAnalyticsReport : Singleton<GameAnalyticsReport>
{
    /// <summary>
    /// TalkingData account keyed by device id; static, so it is shared by every instance.
    /// </summary>
    protected static TDGAAccount account;

    protected bool isInit = false;
    protected string currMap;

    public void InitReport()
    {
        if (isInit)
            return;
        // isInit is set before the calls below because reportUMEvent returns early while it is
        // false, which would drop the Open_Times and Enter events.
        isInit = true;

        //===Umeng===
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "GP");
        Umeng.Analytics.SetCheckDevice(false);
        
        //===TalkingData===
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "GP");
        account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());

        reportUMEvent("Open_Times");
        doGameReport_Enter();
    }

    /// <summary>
    /// Ends the TalkingData session, but only if InitReport ran.
    /// </summary>
    void DestroyReport()
    {
        if(isInit)
            TalkingDataGA.OnEnd();
    }

    public void SetCurrMap(string map)
    {
        // Calls before InitReport are ignored, so currMap keeps its old value.
        if (!isInit)
            return;
        currMap = map;
    }

    /// <summary>
    /// Sends the event without parameters to all three backends.
    /// </summary>
    protected void reportUMEvent(string eventId)
    {
        if (!isInit)
            return;
        //===Umeng===
        Umeng.Analytics.Event(eventId);
        //===TalkingData===
        TalkingDataGA.OnEvent(eventId, null);

        UnityEngine.Analytics.Analytics.CustomEvent(eventId);
    }
    /// <summary>
    /// The label becomes a parameter with count 1 for TalkingData and Unity. For example,
    /// ("GameReport", "Enter") sends {"Enter": 1}.
    /// </summary>
    protected void reportUMEvent(string eventId, string label)
    {
        if (!isInit)
            return;
        //===Umeng===
        Umeng.Analytics.Event(eventId, label);
        //===TalkingData===
        System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
        parameters.Add(label, 1);
        TalkingDataGA.OnEvent(eventId, parameters);

        UnityEngine.Analytics.Analytics.CustomEvent(eventId, parameters);

    }

    /// <summary>
    /// 
    /// 游戏计数： 进入游戏
    /// 
    /// </summary>
    public void doGameReport_Enter()
    {
        reportUMEvent("GameReport", "Enter");
    }

    /// <summary>
    /// 
    /// 游戏计数： 退出游戏
    /// 
    /// </summary>
    public void doGameReport_Exit()
    {
        reportUMEvent("GameReport", "Exit");
    }

    /// <summary>
    /// 
    /// 游戏进入某个关卡
    /// 
    /// </summary>
    public void doGameStart_Report(int begunPlayCount)
    {
        if (!isInit)
            return;
        // Example: a play count of 12 gives the id "lv-12", which doGameOver_Report finishes when
        // given the same count.
        Umeng.GA.StartLevel("lv-" + begunPlayCount);
        TDGAMission.OnBegin("lv-" + begunPlayCount);
        reportUMEvent("GamePlay");
        // The map is reported twice: as a label under EnterLevel, and as its own event id with the
        // label Enter.
        reportUMEvent("EnterLevel", currMap);
        reportUMEvent(currMap, "Enter");
    }
    
    /// <summary>
    /// 
    /// 游戏胜利
    /// 
    /// </summary>
    public void doGameVictory_Report()
    {
        if (!isInit)
            return;
        // Victory is filed under the Tutorial event id, the same id doReport_Tutorial uses.
        reportUMEvent("Tutorial", "Victory");
    }

    /// <summary>
    /// 
    /// 游戏失败
    /// 
    /// </summary>
    public void doGameOver_Report(int begunPlayCount, int playLevel, int KilledCount, int KilledAICount)
    {
        if (!isInit)
            return;

        // Passing the same play count as doGameStart_Report closes the matching lv- mission.
        Umeng.GA.FinishLevel("lv-" + begunPlayCount);
        TDGAMission.OnCompleted("lv-" + begunPlayCount);

        reportUMEvent(currMap, "Finish");
        reportUMEvent("FinishLevel", currMap);

        // Map statistics follow the finish events; doReport_MapInfo checks isInit again.
        doReport_MapInfo(playLevel, KilledCount, KilledAICount);
    }

    /// <summary>
    /// 
    /// 教学阶段完成
    /// 
    /// </summary>
    public void doReport_Tutorial(int Step)
    {
        if (!isInit)
            return;
        // Concatenating with String.Empty turns the step into its decimal text, so step 3 becomes
        // the label "3".
        reportUMEvent("Tutorial", String.Empty + Step);
    }

    /// <summary>
    /// 
    /// 通过URL进入游戏场景的人数。
    /// 
    /// </summary>
    public void doReport_OpenURL()
    {
        if (!isInit)
            return;
        // The label is the lifetime play count read from the game mode.
        int begunPlayCount = MonoSingleton<GameManager>.Instance.thisGMode.TotalBegunPlayCount;
        reportUMEvent("UseOpenURL", String.Empty + begunPlayCount);

    }

    /// <summary>
    /// 
    /// 单位研究抽奖记录
    /// 
    /// </summary>
    public void doReport_ReasearchTree(int playLevel, string UpgradeChoose)
    {
        if (!isInit)
            return;
        reportUMEvent("ReasearchTree", UpgradeChoose);

    }

    /// <summary>
    /// 
    /// 单位交易数据： 交易次数，购买的单位等。
    /// 
    /// </summary>
    public void doReport_TradeUnit(int playLevel, string TradeChoose)
    {
        if (!isInit)
            return;

        reportUMEvent("TradeUnit", TradeChoose);

    }

    /// <summary>
    /// 
    /// 地图数据: 玩家等级、击杀数、击杀怪物数
    /// 
    /// </summary>
    public void doReport_MapInfo(int playLevel, int KilledCount, int KilledAICount)
    {
        if (!isInit)
            return;

        // Unlike reportUMEvent, these attributes go only to Umeng, as strings, under the current
        // map's name as event id.
        System.Collections.Generic.Dictionary<string, string> attributes = new System.Collections.Generic.Dictionary<string, string>();
        attributes.Add("Level", String.Empty + playLevel);
        attributes.Add("KilledCount", String.Empty + KilledCount);
        attributes.Add("KilledAICount", String.Empty + KilledAICount);

        Umeng.Analytics.Event(currMap, attributes);
    }

    /// <summary>
    /// 
    /// 游戏发生新纪录时记录
    /// 
    /// </summary>
    public void doReport_NewRecord()
    {
        if (!isInit)
            return;
        reportUMEvent("NewRecord");
        reportUMEvent(currMap, "NewRecord");
    }

    public void doReport_MapReplay()
    {
        if (!isInit)
            return;
        // Replay and Home are sent as labels under the current map's event id.
        reportUMEvent(currMap, "Replay");
    }

    public void doReport_MapHome()
    {
        if (!isInit)
            return;
        reportUMEvent(currMap, "Home");
    }

    /// <summary>
    /// 
    /// 将一个时间转换为unix时间戳即double(timestamp)
    /// 
    /// </summary>
    /// <param name="time">要转换的时间</param>
    /// <returns>相对本地时间1970-01-01 00:00:00的秒数</returns>
    public static double ConvertDateTimeInt(System.DateTime time)
    {
        // startTime is the UTC epoch in local time, so for a local time the result is a Unix
        // timestamp: seconds since 1970-01-01 00:00 UTC.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (time - startTime).TotalSeconds;
    }
}
