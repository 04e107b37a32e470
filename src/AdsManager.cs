/*
 * Sets up Google Mobile Ads on a persistent object and gives other scripts static calls for one
 * shared banner and one shared interstitial. Awake keeps the first instance alive across scene
 * loads and removes the component from any later copy. Start initializes the SDK and builds the ad
 * objects and a single reusable request. InterAds and BannerAds must only be called after that
 * Start has run. Each ad is shown from its OnAdLoaded handler once loading finishes.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    private static AdsManager adsMangr;

    private const string appId = "YOUR_ADMOB_APP_ID";
    private const string bannerId = "YOUR_ADMOB_BANNER_UNIT_ID";
    private const string interId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    public static BannerView bannerAd;
    public static bool bannerShow;
    public static InterstitialAd interAd;
    static AdRequest adRequest;

    public static bool check;

    void Start()
    {
        MobileAds.Initialize(appId);
        bannerAd = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Bottom);
        interAd = new InterstitialAd(interId);
        adRequest = new AdRequest.Builder().Build();
        bannerShow = false;
    }

    private void Awake()
    {
        if (adsMangr == null)
        {
            adsMangr = gameObject.GetComponent<AdsManager>();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    public static void InterAds()
    {
        // A loaded interstitial is shown at once; otherwise a load starts, and the handler below
        // shows it when the load completes.
        if (!interAd.IsLoaded())
        {
            interAd.LoadAd(adRequest);
        }
        else
        {
            interAd.Show();
        }
        // Removing before adding leaves exactly one ShowInter subscription, however many times
        // this is called.
        interAd.OnAdLoaded -= ShowInter;
        interAd.OnAdLoaded += ShowInter;
    }

    static void ShowInter(object sender, System.EventArgs args)
    {
        interAd.Show();
    }

    public static void BannerAds()
    {
        bannerAd.LoadAd(adRequest);
        bannerAd.OnAdLoaded -= ShowBanner;
        bannerAd.OnAdLoaded += ShowBanner;
    }

    static void ShowBanner(object sender, System.EventArgs args)
    {
        bannerAd.Show();
        // GameManager reads this flag so it does not request the banner again once it is on
        // screen.
        bannerShow = true;
    }
}
