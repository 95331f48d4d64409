/*
 * Uses a Google Mobile Ads interstitial as an exit step: Start initializes the SDK and loads an
 * interstitial, ShowInterstitial shows it if loaded and otherwise quits at once, and closing the
 * ad or leaving the app through it also quits. The tmp text shows NeedExit every frame and, for a
 * moment, messages from the failure and opening handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    private bool NeedExit;
    InterstitialAd interstitial;
    public Text tmp;
    private float deltaTime;

    public void ShowInterstitial()
    {
        // NeedExit records whether an ad was loaded at the moment ShowInterstitial ran; Update
        // displays it in tmp.
        NeedExit = interstitial.IsLoaded();
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            Application.Quit();

        }
    }

    public void Start()
    {
        NeedExit = false;
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        RequestInterstitial();
    }

    public void Update()
    {
        tmp.text = NeedExit.ToString();
        // Exponential moving average of frame time with weight 0.1: from 0.02, a frame of 0.03
        // gives 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * .1f;
    }

    AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    void RequestInterstitial()
    {
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        // Create an interstitial.
        if (interstitial != null)
        {
            // Any earlier interstitial is destroyed before a new one is created, given handlers
            // and loaded.
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        interstitial.LoadAd(CreateAdRequest());
    }

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        // This text lasts only until the next Update overwrites tmp with NeedExit.
        tmp.text = "HandleInterstitialFailedToLoad event received with message: " + args.Message;
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        print("HandleInterstitialOpened event received");
        tmp.text = "HandleInterstitialOpened event received";
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosed event received");
        // Closing the ad ends the application, completing the exit that ShowInterstitial began.
        Application.Quit();
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
        Application.Quit();
    }

    private static string outputMessage = string.Empty;
}
