/*
 * Wraps the Heyzap ad SDK. On Start it initializes the SDK, registers listeners for interstitial
 * and incentivized ads, fetches a rewarded video and shows a bottom banner. Rewards flow through
 * adSuccess, a one-shot callback that the ShowIncentivizedAdFor methods set and that the
 * incentivized listener runs and clears when a video completes. Booster type 0 uses an
 * interstitial instead, and its reward fires on the interstitial's hide event while
 * isComingForBooster is set. timeCheck is a cooldown flag: timeCheckStart clears it and Invoke
 * sets it again after the given delay.
 */
using UnityEngine;
using System;
using Heyzap;

public class adController : MonoBehaviour
{
    [HideInInspector]
    public static adController current;
    /// <summary>
    /// False during a cooldown; set true once the delay scheduled by timeCheckStart elapses.
    /// </summary>
    public bool timeCheck;
    /// <summary>
    /// Holds DateTime.MaxValue after Start until a reward sets it to the current time.
    /// </summary>
    public DateTime lastAdWatchDateTime;
    int gameStartCounter;
    /// <summary>
    /// Cooldown lengths in seconds passed to timeCheckStart: after startup, after an interstitial,
    /// and after a completed rewarded video.
    /// </summary>
    int startGameDelayTime = 30;
    int ad2adDelayTime = 45;
    int afterIncentivizedDelayForIncentivized = 90;
    /// <summary>
    /// Only the most recent assignment survives, since each ShowIncentivizedAdFor method overwrites
    /// it.
    /// </summary>
    private Action adSuccess;
    /// <summary>
    /// Tells the interstitial hide handler whether the ad was shown for a booster.
    /// </summary>
    bool isComingForBooster;
    [HideInInspector]
    public bool showAds=true;
    void Awake()
    {
        current = this;
    }

    // Use this for initialization
    void Start()
    {
        // Initializes the Heyzap SDK with your publisher id.
        HeyzapAds.Start("YOUR_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        timeCheckStart(startGameDelayTime);
        HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag) {
            // Only a completed video pays out; an incomplete one grants nothing.
            if (adState.Equals("incentivized_result_complete"))
            {
                onIncentivizedAdSuccess();
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
            }
            if (adState.Equals("available"))
            {
                // A cached rewarded video makes the double-collect button visible.
                UImanager.instance.setCollectx2Visible(true);
            }
        };
        HZInterstitialAd.AdDisplayListener interstitialListener = delegate (string adState, string adTag) {
            if (adState.Equals("show"))
            {

            }
            if (adState.Equals("hide"))
            {
                // Starts the 30-second type-0 booster once the ad closes; interstitials shown with
                // false grant nothing.
                if (isComingForBooster) {
                    lastAdWatchDateTime = System.DateTime.Now;
                    BoosterManager.instance.startBoosterTimers(0);
                }
            }
            if (adState.Equals("click"))
            {

            }
            if (adState.Equals("failed"))
            {

            }
            if (adState.Equals("available"))
            {

            }
            if (adState.Equals("fetch_failed"))
            {

            }
            if (adState.Equals("audio_starting"))
            {

            }
            if (adState.Equals("audio_finished"))
            {

            }
        };

        HZInterstitialAd.SetDisplayListener(interstitialListener);
        HZIncentivizedAd.SetDisplayListener(incentivizedListener);
        fetchIncentivizedAd();
        HZBannerShowOptions bannerOptions = new HZBannerShowOptions();

        // Set the position to bottom
        bannerOptions.Position = "bottom";

        // Show the ad
        HZBannerAd.ShowWithOptions(bannerOptions);
        lastAdWatchDateTime = DateTime.MaxValue;
    }

    public void onGameStart()
    {
    }
    public void timeCheckStart(int delayTime)
    {
        timeCheck = false;
        // Cancelling first keeps a single pending activation, so a new call restarts the cooldown
        // instead of letting an older one end it early.
        CancelInvoke("timeCheckActivate");
        Invoke("timeCheckActivate", delayTime);
    }
    void timeCheckActivate()
    {
        timeCheck = true;
    }
    void timeCheckActivateForIncentivized()
    {
    }

    public void showAd(bool isComingForBoosterIn)
    {
        isComingForBooster = isComingForBoosterIn;
        HZInterstitialAd.Show();
        // The cooldown is counted from when the ad is shown, not from when it closes.
        timeCheckStart(ad2adDelayTime);
        
    }

    public void fetchIncentivizedAd()
    {
        // Fetches only when no video is already cached.
        if (!HZIncentivizedAd.IsAvailable()) {
            HZIncentivizedAd.Fetch();
        }
    }
    public bool isIncentivizedAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public void showIncentivizedAd()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            GameManager.instance.isComingFromVideoWatching = true;
            HZIncentivizedAd.Show();
        }
    }
    public void onIncentivizedAdSuccess()
    {
        timeCheckStart(afterIncentivizedDelayForIncentivized);
        if (adSuccess != null)
        {
            // Runs the reward, then clears it so one completion pays out once.
            adSuccess();
            adSuccess = null;
        }
        // Requests the next video so one is ready for the following request.
        HZIncentivizedAd.Fetch();
    }

    public void ShowIncentivizedAdForUpGrade(VideoUpgrade videoUpgrade)
    {
        // Besides the free upgrade, the reward hides and disables the upgrade button.
        adSuccess = () =>
        {
            lastAdWatchDateTime = System.DateTime.Now;
            videoUpgrade.gridItem.FreeUpgrade();
            videoUpgrade.isButtonActive = false;
            videoUpgrade.gameObject.SetActive(false);
        };
        showIncentivizedAd();
    }
    public void TestHeyzap()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    public void ShowIncentivizedAdForBooster(int boosterType)
    {
        // Refuses while a booster is still counting down, so boosters never overlap.
        if (BoosterManager.instance.remainingTimeForBooster > 0)
        {
            return;
        }
        if (boosterType == 0)
        {
            // Type 0 goes through an interstitial, and only when one is cached.
            if (HZInterstitialAd.IsAvailable())
            {
                GameManager.instance.isComingFromVideoWatching = true;
                showAd(true);
            }
        }
        else
        {
            // The closure captures boosterType, so the booster started on completion matches the
            // one requested.
            adSuccess = () =>
            {
                lastAdWatchDateTime = System.DateTime.Now;
                BoosterManager.instance.startBoosterTimers(boosterType);
            };
            showIncentivizedAd();
        }
    }

    public void ShowIncentivizedAdForCollectx2()
    {
        adSuccess = () =>
        {
            lastAdWatchDateTime = System.DateTime.Now;
            UImanager.instance.collectPrize(2);
        };
        showIncentivizedAd();
    }

}
