/*
 * Holds one leaderboard entry. It can be built from explicit values, from a pipe-split preferences
 * string, as a copy with a new rank, or from a GPGScore. prefData writes the entry back as
 * name|rank|score, the same field order the string[] constructor reads.
 */
using UnityEngine;
using Prime31;

[System.Serializable]
public class LeaderboardScore {
    public string leaderboardId;
    public string  name;
    public int  rank;
    public int  score;
    
    public LeaderboardScore( string name, int rank, int score ) {
        this.leaderboardId = string.Empty;
        this.name = name;
        this.rank = rank;
        this.score = score;
    }
    
    /// <summary>
    /// Expects at least three fields, with numeric rank and score; int.Parse throws otherwise, and
    /// a '|' inside a stored name would shift the fields.
    /// </summary>
    public LeaderboardScore( string[] rawDataArray ) {
        this.leaderboardId = string.Empty;
        this.name = rawDataArray[0];
        this.rank = int.Parse( rawDataArray[1] );
        this.score = int.Parse( rawDataArray[2] );
    }
    
    public LeaderboardScore( LeaderboardScore orig, int r ) {
        this.leaderboardId = string.Empty;
        this.name = orig.name;
        this.rank = r;
        this.score = orig.score;
    }

    /// <summary>
    /// Only this constructor keeps a leaderboardId, which GameCenterPlayGamesManager uses to route
    /// the entry; the other constructors leave it empty.
    /// </summary>
    public LeaderboardScore( GPGScore score ) {
        this.leaderboardId = score.leaderboardId;
        this.name = score.displayName;
        this.rank = (int)score.rank;
        this.score = (int)score.value;
    }
    
    public string prefData {
        get {
            return this.name + "|" + this.rank + "|" + this.score;
        }
    }
    
    public override string ToString ()
    {
        return string.Format ("[LeaderboardEntry: name={0}, rank={1}, score={2}]", name, rank, score);
    }
}
