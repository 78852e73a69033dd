/*
 * Wraps the Advertisement and Social calls the game makes behind one lazily created instance.
 * Creating that instance, on the first read of Instance, initializes Advertisement with the game
 * id, so every later call comes after that initialization. Sign-in and leaderboard results are
 * only logged, while the rewarded video hands its result to the caller.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's one door to the outside services: sign-in and leaderboards, and the banner,
/// interstitial and rewarded video ads.
/// </summary>
public class SDKManager
{
    /// <summary>
    /// These are the game id and the three placement ids that ShowBanner, ShowInterstitial and
    /// ShowRewardedVideo pass to Advertisement.
    /// </summary>
    private const string GameId = "platform-game";
    private const string BannerPlacement = "banner";
    private const string VideoPlacement = "video";
    private const string RewardedPlacement = "rewardedVideo";

    private static SDKManager instance;

    public static SDKManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SDKManager();
            }
            return instance;
        }
    }

    public SDKManager()
    {
        Advertisement.Initialize(GameId);
    }

    public void GoogleLogin()
    {
        Social.localUser.Authenticate(delegate (bool success)
        {
            Debug.Log("sign-in " + (success ? "done" : "failed"));
        });
    }

    public void ShowBanner()
    {
        Advertisement.Banner.Show(BannerPlacement);
    }

    public void RemoveBanner()
    {
        // Passing true to Hide destroys the banner rather than only hiding it.
        Advertisement.Banner.Hide(true);
    }

    /// <summary>
    /// A player who bought no-ads gets no interstitial.
    /// </summary>
    public void ShowInterstitial()
    {
        if (!DataManager.Instance.playerData.isNoAds)
        {
            Advertisement.Show(VideoPlacement);
        }
    }

    private static string LeaderboardOf(GameMode mode)
    {
        // Any mode other than Mode1 maps to the mode2 leaderboard.
        return mode == GameMode.Mode1 ? "leaderboard_mode1" : "leaderboard_mode2";
    }

    public void Post2Leaderboard(int score, GameMode mode)
    {
        Social.ReportScore(score, LeaderboardOf(mode), delegate (bool success)
        {
            Debug.Log("leaderboard " + LeaderboardOf(mode) + " " + score + (success ? " posted" : " not posted"));
        });
    }

    public void ShowRewardedVideo(Action<ShowResult> onResult)
    {
        // The caller's callback receives the ShowResult, so the caller decides what a finished,
        // skipped or failed video means.
        Advertisement.Show(RewardedPlacement, new ShowOptions { resultCallback = onResult });
    }
}
