using UnityEngine;
using GoogleMobileAds.Api;

public class AdMob : MonoBehaviour
{
    public static AdMob instance;
    public bool IsVideoReady;
    public bool IsEarnReward;
    RewardBasedVideoAd rewardBasedVideo;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        RequestRewardBasedVideo();
    }

    void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_ADMOB_REWARDED_UNIT_ID";
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), adUnitId);
    }

    public bool IsVideoLoaded()
    {
        IsVideoReady = rewardBasedVideo.IsLoaded();
        return IsVideoReady;
    }

    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        IsEarnReward = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // A new video is requested as soon as one is closed.
        RequestRewardBasedVideo();
    }
}
