/// <summary>
/// A player's figures: totals over the match, and those of the current life.
/// </summary>
[System.Serializable]
public class Stats {
    public int kills, deads, killsOneLive, killsCombo;
    public float lifeTime, bestLiveTime;
}
