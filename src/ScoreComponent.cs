using UnityEngine;

// Skeleton: finished under issue 5.
public class ScoreComponent : BaseComponent
{
    public delegate void ENotify_ScoreChanged(AController thisCtl, int Value, int BestValue);
    public event ENotify_ScoreChanged OnNotify_ScoreChanged;

    public int CurrentScore { get; protected set; }
    public int BestScore { get; protected set; }
    public bool IsNewRecord { get; protected set; }

    public override void Respawn()
    {
    }

    public void AddScore(int value)
    {
    }

    public void SetCurrentScore(int value, bool notify)
    {
    }

    public void ReadBestScore()
    {
    }
}
