// Заглушка AdMob: реклама не грузится из сети, показ печатается
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Ad
    {
        protected string adUnitId;
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;

        //Загрузка заканчивается в одном из следующих кадров
        public void LoadAd(AdRequest request)
        {
            // Loading never fails and makes no request, unlike the real SDK, which fetches the ad
            // over the network and can fail to load.
            Player.later.Add(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void Show()
        {
            Console.WriteLine("banner ad shown: " + adUnitId);
        }

        public void Hide()
        {
            Console.WriteLine("banner ad hidden");
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        //Показанную рекламу надо грузить снова
        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                Console.WriteLine("interstitial ad shown: " + adUnitId);
            }
        }
    }
}
