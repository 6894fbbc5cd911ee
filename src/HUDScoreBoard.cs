/*
 * Keeps a ranked list of controllers and writes it into three text columns, plus a separate row
 * for the local player. InitBoards has to run first because it creates the list and subscribes to
 * the kick and restart messages. A restart adds the controller and subscribes to its score
 * changes, and a kick removes it and unsubscribes. Every score change re-sorts the list and
 * rewrites all the text.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;



public class HUDScoreBoard : MonoBehaviour
{
    [SerializeField]
    protected Text rankText;
    [SerializeField]
    protected Text nameText;
    [SerializeField]
    protected Text scoreText;

    [SerializeField]
    protected Text rankSelf;
    [SerializeField]
    protected Text nameSelf;
    [SerializeField]
    protected Text scoreSelf;


    protected List<AIController> allObjects;

    public void InitBoards()
    {
        allObjects = new List<AIController>();

        Messenger<AIController>.AddListener(MessageTypes.PlayerKick, onPlayerKick);
        Messenger<AIController>.AddListener(MessageTypes.PlayerRestart, onPlayerRestart);
    }

    protected void onPlayerKick(AIController aiCtrl)
    {
        if (allObjects.Contains(aiCtrl))
        {
            ScoreComponent scoreComp = aiCtrl.ScoreComp;
            scoreComp.OnNotify_ScoreChanged -= OnNotify_ScoreChanged;
            allObjects.Remove(aiCtrl);
            // The board is redrawn at once so that the kicked player's row disappears.
            doUpdateScoreboard();
        }
    }
    protected void onPlayerRestart(AIController aiCtrl)
    {
        // The Contains check stops a repeated restart from adding a second subscription.
        if (false == allObjects.Contains(aiCtrl))
        {
            allObjects.Add(aiCtrl);
            ScoreComponent scoreComp = aiCtrl.ScoreComp;
            scoreComp.OnNotify_ScoreChanged += OnNotify_ScoreChanged;
            // The handler is called directly so that the new player shows up before its score
            // first changes.
            OnNotify_ScoreChanged(aiCtrl, scoreComp.CurrentScore, scoreComp.BestScore);
        }
    }

    protected void OnNotify_ScoreChanged(AController aiCtrl, int Value, int BestValue)
    {
        if (null != aiCtrl)
        {
            doUpdateScoreboard();
        }
    }

    protected void doUpdateScoreboard()
    {

        // Sorting has to come first because both writers take the rank from the list position.
        doSortAllScore();
        doUpdateAllScore();
        doUpdateSelfRanking();

    }

    protected void doUpdateAllScore()
    {

        string
        strRank = string.Empty,
        strName = string.Empty,
        strScore = string.Empty;
        // Each column is built as one newline-separated string, so the rows in the three texts
        // line up by position.
        for (int Idx = 0, IdxZ = allObjects.Count; Idx < IdxZ; ++Idx)
        {
            AIController aiCtrl = allObjects[Idx];
            AAgent teamHero = aiCtrl.TeamHero;
            // Entries without a hero or an info component are skipped, but the rank still uses the
            // list index, so a skipped entry leaves a gap in the numbering.
            if (null != teamHero)
            {
                TeamInfoComponent infoComp = teamHero.GetComponent<TeamInfoComponent>();
                if (null != infoComp)
                {
                    if (aiCtrl.IsLocalControll)
                    {
                        // The local player's row is coloured green with rich-text colour tags.
                        strRank += "<color=#00ff00>#" + (Idx + 1) + "</color>" + '\n';
                        strName += "<color=#00ff00>" + infoComp.AiName + "</color>" + '\n';
                        strScore += "<color=#00ff00>" + aiCtrl.ScoreComp.CurrentScore + "</color>" + '\n';
                    }
                    else
                    {
                        strRank += "#" + (Idx + 1) + '\n';
                        strName += infoComp.AiName + '\n';
                        strScore += string.Empty + aiCtrl.ScoreComp.CurrentScore + '\n';
                    }
                }
            }
        }

        rankText.text = strRank;
        nameText.text = strName;
        scoreText.text = strScore;
    }


    protected void doUpdateSelfRanking()
    {
        // The self row is only written when a local player with a hero and its info component is
        // in the list. Otherwise it keeps its previous text.
        for (int Idx = 0, IdxZ = allObjects.Count; Idx < IdxZ; ++Idx)
        {
            AIController aiCtrl = allObjects[Idx];
            if(aiCtrl.IsLocalControll && null != aiCtrl.TeamHero && null != aiCtrl.TeamHero.GetComponent<TeamInfoComponent>())
            {
                TeamInfoComponent infoComp = aiCtrl.TeamHero.GetComponent<TeamInfoComponent>();
                rankSelf.text = "#" + (Idx + 1);
                nameSelf.text = infoComp.AiName;
                scoreSelf.text = string.Empty + aiCtrl.ScoreComp.CurrentScore;
            }
        }

    }

    /// <summary>
    /// Sorts in place, highest CurrentScore first, by swapping any later entry that beats the
    /// current slot. For example, 5,9,7 → 9,5,7 → 9,7,5.
    /// </summary>
    protected void doSortAllScore()
    {
        for (int lastIdx = allObjects.Count - 1, slot = 0; slot <= lastIdx; ++slot)
        {
            for (int other = slot; other <= lastIdx; ++other)
            {
                if (allObjects[slot].ScoreComp.CurrentScore < allObjects[other].ScoreComp.CurrentScore)
                {
                    AIController temp = allObjects[slot];
                    allObjects[slot] = allObjects[other];
                    allObjects[other] = temp;
                }
            }
        }
    }

}
