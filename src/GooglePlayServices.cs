/*
 * Connects the game to Google Play Games through Unity's Social API. On Start it activates the
 * Play Games platform and asks the local user to authenticate. The result goes through the static
 * OnAuthenticate delegate into Authenticate, which fires either the succeeded or the failed
 * action. Scores and achievement progress are reported by enum value and translated to service ids
 * through static lookup tables. Successful reports are mapped from the id back to the enum with
 * GetID. Instance is set in Awake, so callers must not use it before this component has woken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayServices : MonoBehaviour
{
    public static GooglePlayServices Instance;

    public static Action<bool> OnAuthenticate;
    public static Action OnAuthenticateSucceeded;
    public static Action OnAuthenticateFailed;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        // Unity runs OnEnable before Start, so Authenticate is already in the delegate when Start
        // hands it to the authentication call.
        OnAuthenticate += Authenticate;
    }
    private void OnDisable()
    {
        OnAuthenticate -= Authenticate;
    }

    void Start()
    {
       
        GooglePlayGames.PlayGamesPlatform.Activate();
        // The delegate's current invocation list is passed as a value, so handlers added to
        // OnAuthenticate after this point are not called for this result.
        Social.localUser.Authenticate(OnAuthenticate);
    }

    void Authenticate(bool success)
    {
        // Either action may be unassigned, hence the null check before invoking the chosen one.
        Action act = (success) ? OnAuthenticateSucceeded:OnAuthenticateFailed;
        print("success => " + success + " ---------------");
        if (act != null)
            act();
    }

    public void ReportScore(Leaderboards leaderboard,long score)
    {
        // Indexing throws KeyNotFoundException for a value with no table entry, such as Empty.
        string id = Leaderboards_ID[leaderboard];
        Social.ReportScore(score, id, (bool success) => 
        {

            if (success)
                ReportScoreSucceded(id);
        });

        Debug.Log("Get new leaderboard record => " + leaderboard + " => " + score + " !!!");
    }
    public void ReportProgress(Achivments achivment,double progress = 100.0f)
    {
        // The same lookup rule as in ReportScore applies: Empty or any unmapped value throws
        // before anything is sent.
        string id = Achivments_ID[achivment];
        Social.ReportProgress(id, progress, (bool success) =>
        {
            if (success)
                ReportProgressSucceded(id);

        });
        Debug.Log("Get new achivment => " + achivment + " !!!");
    }

    void ReportScoreSucceded(string id)
    {
        Leaderboards current = GetID(id, Leaderboards_ID);
        switch (current)
        {

        }


    }
    void ReportProgressSucceded(string id)
    {
        Achivments current = GetID(id, Achivments_ID);
        switch (current)
        {

        }
    }

    static Dictionary<Leaderboards, string> Leaderboards_ID = new Dictionary<Leaderboards, string>
    {
        { Leaderboards.HighScore, "LEADERBOARD_ID_HIGHSCORE"  },
        { Leaderboards.HighScoreCareer, "LEADERBOARD_ID_HIGHSCORE_CAREER"  },



    };


    public enum Leaderboards
    {
        Empty,
        HighScore,
        HighScoreCareer,
    }




    static Dictionary<Achivments, string> Achivments_ID = new Dictionary<Achivments, string>
    {
        { Achivments.HighScore50, "ACHIEVEMENT_ID_HIGHSCORE_50" },
        { Achivments.HighScore100, "ACHIEVEMENT_ID_HIGHSCORE_100" },
        { Achivments.HighScore200, "ACHIEVEMENT_ID_HIGHSCORE_200" },
        { Achivments.HighScore300, "ACHIEVEMENT_ID_HIGHSCORE_300" },
        { Achivments.HighScore500, "ACHIEVEMENT_ID_HIGHSCORE_500" },
        { Achivments.HighScore1000, "ACHIEVEMENT_ID_HIGHSCORE_1000" },

        { Achivments.TotalScore500, "ACHIEVEMENT_ID_TOTALSCORE_500" },
        { Achivments.TotalScore1000, "ACHIEVEMENT_ID_TOTALSCORE_1000" },
        { Achivments.TotalScore5000, "ACHIEVEMENT_ID_TOTALSCORE_5000" },
        { Achivments.TotalScore10000, "ACHIEVEMENT_ID_TOTALSCORE_10000" },
        { Achivments.TotalScore25000, "ACHIEVEMENT_ID_TOTALSCORE_25000" },
        { Achivments.TotalScore100000, "ACHIEVEMENT_ID_TOTALSCORE_100000" },

        { Achivments.Untouchable5, "ACHIEVEMENT_ID_UNTOUCHABLE_5" },
        { Achivments.Untouchable10, "ACHIEVEMENT_ID_UNTOUCHABLE_10" },
        { Achivments.Untouchable15, "ACHIEVEMENT_ID_UNTOUCHABLE_15" },
        { Achivments.Untouchable25, "ACHIEVEMENT_ID_UNTOUCHABLE_25" },
        { Achivments.Untouchable50, "ACHIEVEMENT_ID_UNTOUCHABLE_50" },
        { Achivments.Untouchable100, "ACHIEVEMENT_ID_UNTOUCHABLE_100" },

        { Achivments.OnBoard8, "ACHIEVEMENT_ID_ONBOARD_8" },
    };

    public enum Achivments
    {
        Empty,
        HighScore50,
        HighScore100,
        HighScore200,
        HighScore300,
        HighScore500,
        HighScore1000,
        TotalScore500,
        TotalScore1000,
        TotalScore5000,
        TotalScore10000,
        TotalScore25000,
        TotalScore100000,
        Untouchable5,
        Untouchable10,
        Untouchable15,
        Untouchable25,
        Untouchable50,
        Untouchable100,
        OnBoard8,
    }

    /// <summary>
    /// Searches the table linearly for the entry whose value equals id_alias and returns its key.
    /// With no match it returns default(T), which for both enums here is Empty, the member with
    /// value 0.
    /// </summary>
    T GetID<T>(string id_alias, Dictionary<T, string> ids)
    {
        T result = default(T);
        foreach (var i in ids) { if (i.Value.Equals(id_alias)) { result = i.Key; break; } }
        return result;
    }

}
