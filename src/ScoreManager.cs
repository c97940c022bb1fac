/*
 * Keeps the player's own classic and extreme entries and the top leaderboard scores in static
 * fields and persists them through PlayerPrefs. Awake loads everything, so the entries stay null
 * until it has run. The level property reads and writes according to GameManager.gameMode. In
 * classic mode the level is the stored score itself; in extreme mode a separate current level runs
 * below a best score that only rises. ReportScore sends the current level to Play Games.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {
    private const string PREFS_MY_LEADERBOARD_SCORE_CLASSIC = "MyLeaderboardScoreClassic";
    private const string PREFS_MY_LEADERBOARD_SCORE_EXTREME = "MyLeaderboardScoreExtreme";
    private const string PREFS_TOP_SCORES_CLASSIC = "TopScoreClassic";
    private const string PREFS_TOP_SCORES_EXTREME = "TopScoreExtreme";

    public static ScoreManager instance;
    /// <summary>
    /// These start at 1, but ReadTopScores replaces them in Awake, falling back to 100 and 20.
    /// </summary>
    public static int topestScoreClassic = 1;
    public static int topestScoreExtreme = 1;
    public static LeaderboardScore myLeaderboardScoreClassic;
    public static LeaderboardScore myLeaderboardScoreExtreme;
    public bool debugMode;

    /// <summary>
    /// Extreme progress for this session, tracked apart from the best score so that it can fall
    /// below the best when play resumes.
    /// </summary>
    private static int curExtremeLevel = 1;

    public static string myName { get { return myLeaderboardScoreClassic.name; } }
    public static int myScoreClassic { get { return myLeaderboardScoreClassic.score; } }
    public static int myScoreExtreme { get { return myLeaderboardScoreExtreme.score; } }
    public static int level {
        get {
            if( GameManager.gameMode == GameMode.Classic )
                return myScoreClassic;
            else 
                return curExtremeLevel;                
        }
        // Classic mode stores and saves every value, even a lower one; extreme mode always moves
        // the current level but raises and saves the best only when it is exceeded.
        set {
            if( GameManager.gameMode == GameMode.Classic ) {
                myLeaderboardScoreClassic.score = value;
                WriteMyLeaderboardScore();
            }
            else {
                curExtremeLevel = value;
                if( curExtremeLevel > myScoreExtreme ) {
                    myLeaderboardScoreExtreme.score = value;
                    WriteMyLeaderboardScore();
                }
            }
        }
    }

    public static int topestScore {
        get {
            if( GameManager.gameMode == GameMode.Classic )
                return topestScoreClassic;
            else
                return topestScoreExtreme;
        }
    }

    void Awake() {
        instance = this;
        ReadMyLeaderboardScore();
        ReadTopScores();
    }

    private static void ReadMyLeaderboardScore() {
        // When nothing has been saved yet, the default "You|11|1" yields the name You, rank 11 and
        // score 1.
        var strClassic = PlayerPrefs.GetString( PREFS_MY_LEADERBOARD_SCORE_CLASSIC, "You|11|1" );
        var arrayClassic = strClassic.Split( new char[] { '|' } );
        myLeaderboardScoreClassic = new LeaderboardScore( arrayClassic );

        var strExtreme = PlayerPrefs.GetString( PREFS_MY_LEADERBOARD_SCORE_EXTREME, "You|11|1" );
        var arrayExtreme = strExtreme.Split( new char[] { '|' } );
        myLeaderboardScoreExtreme = new LeaderboardScore( arrayExtreme );

        // Must come after the extreme entry is read, because the resume level is computed from
        // myScoreExtreme.
        ResetCurrentExtremeLevel();
    }

    public static void WriteMyLeaderboardScore() {
        if( myLeaderboardScoreClassic != null )
            PlayerPrefs.SetString( PREFS_MY_LEADERBOARD_SCORE_CLASSIC, myLeaderboardScoreClassic.prefData );
        if( myLeaderboardScoreExtreme != null )
            PlayerPrefs.SetString( PREFS_MY_LEADERBOARD_SCORE_EXTREME, myLeaderboardScoreExtreme.prefData );
    }

    private static void ReadTopScores() {
        topestScoreClassic = PlayerPrefs.GetInt( PREFS_TOP_SCORES_CLASSIC, 100 );
        topestScoreExtreme = PlayerPrefs.GetInt( PREFS_TOP_SCORES_EXTREME, 20 );
    }

    public static void WriteTopScores() {
        PlayerPrefs.SetInt( PREFS_TOP_SCORES_CLASSIC, topestScoreClassic );
        PlayerPrefs.SetInt( PREFS_TOP_SCORES_EXTREME, topestScoreExtreme );
    }

    /// <summary>
    /// In extreme mode this reports the current level, not the stored best.
    /// </summary>
    public static void ReportScore() {
        if( instance.debugMode )
            Debug.Log( "ScoreManager:ReportScore - " + level );
        
        if( GameManager.gameMode == GameMode.Classic )
            GameCenterPlayGamesManager.ReportClassicScore( level );
        else
            GameCenterPlayGamesManager.ReportExtremeScore( level );
    }

    public static void SetMyLeaderboardScoreClassic( LeaderboardScore ls ) {
        myLeaderboardScoreClassic = ls;
        WriteMyLeaderboardScore();
    }

    public static void SetMyLeaderboardScoreExtreme( LeaderboardScore ls ) {
        myLeaderboardScoreExtreme = ls;
        WriteMyLeaderboardScore();        
    }
    
    public static void ResetCurrentExtremeLevel() {
        // Resumes below the best: with a best of 30 and a backoff of 5, play restarts at 25; a
        // best of 3 would give -2, which is raised to 1.
        curExtremeLevel = Mathf.Max( myScoreExtreme - GameManager.LEVEL_BACKWARD_CONTINUE_EXTREME, 1 );
    }
}
