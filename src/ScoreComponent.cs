using UnityEngine;

/// <summary>
/// A controller's score. Earned points may beat the best score; once ReadBestScore has named the
/// map (only the local player's does), each new best is saved at once under "<map>_BestScore",
/// where the menu reads it.
/// </summary>
public class ScoreComponent : BaseComponent
{
    public delegate void ENotify_ScoreChanged(AController thisCtl, int Value, int BestValue);
    public event ENotify_ScoreChanged OnNotify_ScoreChanged;

    protected string bestScoreKey;

    public int CurrentScore { get; protected set; }
    public int BestScore { get; protected set; }
    public bool IsNewRecord { get; protected set; }

    public override void Respawn()
    {
        IsNewRecord = false;
        SetCurrentScore(0, false);
    }

    public void AddScore(int value)
    {
        SetCurrentScore(CurrentScore + value, true);
    }

    /// <summary>
    /// isRecord false sets a score that cannot become a best, as the modes do for their bots.
    /// </summary>
    public void SetCurrentScore(int value, bool isRecord)
    {
        CurrentScore = value;
        if (isRecord && CurrentScore > BestScore)
        {
            BestScore = CurrentScore;
            IsNewRecord = true;
            if (null != bestScoreKey)
            {
                PlayerPrefs.SetInt(bestScoreKey, BestScore);
            }
        }

        if (null != OnNotify_ScoreChanged)
        {
            OnNotify_ScoreChanged(Controller, CurrentScore, BestScore);
        }
    }

    public void ReadBestScore()
    {
        bestScoreKey = PlayerPrefs.GetString("MapLastName") + "_BestScore";
        BestScore = PlayerPrefs.GetInt(bestScoreKey, 0);
        IsNewRecord = false;
    }
}
