/*
 * Serializable record of one streaming session's outcome figures, including its trends, fame entry
 * and screenplay string.
 */
using System.Collections.Generic;

[System.Serializable]
public class Streaming
{

    public int gainedSubs;
    public float donations;
    public List<TrendName> trends;
    public DB.FameStreaming fameStreaming;
    public float streamingScore;
    public int numCompletedEmoji;
    public int maxViewers;
    public int finalRanking;
    public bool isCanceled;

    public string screenplay;
}
