using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Serialization;
using PlayfabTelvano;

namespace Telvano.Ads
{
    public class AdsManager : MonoBehaviour
    {
        public enum AdsCoreAdType { VIDEO, INSTERTITIAL, BANNER }

        private const string BANNER = "Banner";
        private const string INTERSTITIAL = "Interstitial";

        private const string TEST_AD_UNIT_ID_VIDEO_ANDROID = "ca-app-pub-3940256099942544/5224354917";
        private const string TEST_AD_UNIT_ID_INTERSTITIAL_ANDROID = "ca-app-pub-3940256099942544/1033173712";
        private const string TEST_AD_UNIT_ID_BANNER_ANDROID = "ca-app-pub-3940256099942544/6300978111";

        private const string TEST_AD_UNIT_ID_VIDEO_IOS = "ca-app-pub-3940256099942544/1712485313";
        private const string TEST_AD_UNIT_ID_INTERSTITIAL_IOS = "ca-app-pub-3940256099942544/4411468910";
        private const string TEST_AD_UNIT_ID_BANNER_IOS = "ca-app-pub-3940256099942544/2934735716";

        public bool Testing;

        public string ADMOB_ANDROID;
        public string AD_INTERSTITIAL_ANDROID;
        public string AD_VIDEO_ANDROID;
        public string AD_BANNER_ANDROID;

        public string ADMOB_IOS;
        public string AD_INTERSTITIAL_IOS;
        public string AD_VIDEO_IOS;
        public string AD_BANNER_IOS;

        public bool PlayfabManaged;

        public string StoreId;

        public string CurrentStoreId;

        public bool InterstitialEnabled;

        public bool BannerEnabled;

        private RewardBasedVideoAd m_rewardVideo;
        private InterstitialAd m_interstitial;
        private BannerView m_bannerView;

        private Action m_successCallback;
        private Action m_cancelCallback;
        private Action m_errorCallback;
        private Action m_preShowVideoCallback;

        private bool m_callSuccessCallback;
        private bool m_callCancelCallback;
        private bool m_callErrorCallback;

        private bool m_showVideoImmediately;

        public TestingDevicesDataModel TestingDevicesDataModel;

        public static Action OnRewardedVideoAdLoadedDelegate;
        public static Action OnRewardedVideoAdFailedDelegate;

        public Action m_bannerLoadedCallback;

        public bool InterstitialCached { get; private set; }

        [FormerlySerializedAs("m_bannerCached")]
        public bool BannerCached;

        public static AdsManager Instance { get; private set; }

        void Awake()
        {
            Instance = this;

            Testing = Testing || (TestingDevicesDataModel != null && TestingDevicesDataModel.IsTestingDevice(SystemInfo.deviceUniqueIdentifier));
            if (Testing)
            {
                Debug.Log("[" + SystemInfo.deviceUniqueIdentifier + "] Los anuncios que se muestren seran de testing por ser este un dispositivo de testing.");
            }

            if (PlayfabManaged)
            {
                RenmeNex.PlayfabManager.Instance.OnConnected += InitializeAdsFromPlayfab;
            }
        }

        void OnDestroy()
        {
            if (PlayfabManaged)
            {
                RenmeNex.PlayfabManager.Instance.OnConnected -= InitializeAdsFromPlayfab;
            }
        }

        private void InitializeAdsFromPlayfab()
        {
            RenmeNex.PlayfabManager.Instance.GetAdsStore(StoreId, store =>
            {
                Telvano.Debugging.Debugger.Log("ADS", "Store de anuncios de Playfab obtenida correctamente.");
                CurrentStoreId = store.StoreId;

                foreach (PlayfabDataModelBase.AdsStoreItemModel item in store.Store)
                {
                    if (item.ItemId == BANNER)
                    {
                        BannerEnabled = item.Enabled > 0;
                    }
                    else if (item.ItemId == INTERSTITIAL)
                    {
                        InterstitialEnabled = item.Enabled > 0;
                    }
                }
            }, () =>
            {
                Telvano.Debugging.Debugger.LogError("ADS", "Hubo un error obteniendo la store de anuncios de Playfab.");
            });
        }

        // Use this for initialization
        void Start()
        {
            string appId = "unnexpected_platform";
#if UNITY_ANDROID
            appId = ADMOB_ANDROID;
#elif UNITY_IOS
        appId = ADMOB_IOS;
#endif
            MobileAds.Initialize(appId);
            RewardedVidInit();
        }

        private string GetAdUnitId(AdsCoreAdType type)
        {
            if( Testing )
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    switch (type)
                    {
                        case AdsCoreAdType.BANNER:          return TEST_AD_UNIT_ID_BANNER_ANDROID;
                        case AdsCoreAdType.INSTERTITIAL:    return TEST_AD_UNIT_ID_INTERSTITIAL_ANDROID;
                        case AdsCoreAdType.VIDEO:           return TEST_AD_UNIT_ID_VIDEO_ANDROID;
                    }
                }
                else
                {
                    switch( type )
                    {
                        case AdsCoreAdType.BANNER:       return TEST_AD_UNIT_ID_BANNER_IOS;
                        case AdsCoreAdType.INSTERTITIAL: return TEST_AD_UNIT_ID_INTERSTITIAL_IOS;
                        case AdsCoreAdType.VIDEO:        return TEST_AD_UNIT_ID_VIDEO_IOS;
                    }
                }
            }
            else
            {
                if( type == AdsCoreAdType.BANNER )
                {
                    if( Application.platform == RuntimePlatform.Android ) return AD_BANNER_ANDROID;
                    else if( Application.platform == RuntimePlatform.IPhonePlayer ) return AD_BANNER_IOS;
                    else return AD_BANNER_ANDROID;
                }
                else if( type == AdsCoreAdType.INSTERTITIAL )
                {
                    if (Application.platform == RuntimePlatform.Android) return AD_INTERSTITIAL_ANDROID;
                    else if (Application.platform == RuntimePlatform.IPhonePlayer) return AD_INTERSTITIAL_IOS;
                    else return AD_INTERSTITIAL_ANDROID;
                }
                else if( type == AdsCoreAdType.VIDEO )
                {
                    if( Application.platform == RuntimePlatform.Android ) return AD_VIDEO_ANDROID;
                    else if( Application.platform == RuntimePlatform.IPhonePlayer ) return AD_VIDEO_IOS;
                    else return AD_VIDEO_ANDROID;
                }
            }

            return string.Empty;
        }

        private void RewardedVidInit()
        {
            m_rewardVideo = RewardBasedVideoAd.Instance;
            m_rewardVideo.OnAdFailedToLoad += OnVideoAdFailedToLoad;
            m_rewardVideo.OnAdLoaded += OnVideoAdLoaded;
            m_rewardVideo.OnAdRewarded += OnVideoAdRewarded;
            m_rewardVideo.OnAdClosed += OnVideoAdClosed;
        }

        // Update is called once per frames
        void Update()
        {
            if( m_callSuccessCallback )
            {
                m_callSuccessCallback = false;
                m_cancelCallback = null;
                m_successCallback();
            }

            if( m_callCancelCallback )
            {
                m_callCancelCallback = false;
                if( m_cancelCallback != null )
                    m_cancelCallback();
                m_cancelCallback = null;
            }

            if( m_callErrorCallback )
            {
                m_callErrorCallback = false;
                m_cancelCallback = null;
                m_errorCallback();
            }
        }

        #region Video

        public void RequestVideoAd()
        {
            string id = GetAdUnitId(AdsCoreAdType.VIDEO);

            if( m_rewardVideo.IsLoaded() )
            {
                Telvano.Debugging.Debugger.Log("REWARDEDVID", "El video ya estaba cargado previamente");
                if (OnRewardedVideoAdLoadedDelegate != null) OnRewardedVideoAdLoadedDelegate();
            }
            else
            {
                if( Testing )
                {
                    m_rewardVideo.LoadAd(new AdRequest.Builder().AddTestDevice(SystemInfo.deviceUniqueIdentifier).Build(), id);
                }
                else
                {
                    m_rewardVideo.LoadAd(new AdRequest.Builder().Build(), id);
                }
                Telvano.Debugging.Debugger.Log("REWARDEDVID", "Peticion de video enviada");
            }
        }

        public void ShowVideoAd()
        {
            Telvano.Debugging.Debugger.Log("REWARDEDVID", "Mostrar video");
            m_showVideoImmediately = false;
            m_rewardVideo.Show();
        }

        #endregion

        #region Interstitial

        public void RequestInterstitialAd()
        {
            string id = GetAdUnitId(AdsCoreAdType.INSTERTITIAL);
            InterstitialCached = false;

            m_interstitial = new InterstitialAd(id);
            m_interstitial.OnAdLoaded += OnInterstitialLoaded;
            m_interstitial.OnAdFailedToLoad += OnInterstitialLoadedFailed;

            if (Testing)
            {
                m_interstitial.LoadAd(new AdRequest.Builder().AddTestDevice(SystemInfo.deviceUniqueIdentifier).Build());
            }
            else
            {
                m_interstitial.LoadAd(new AdRequest.Builder().Build());
            }

            Telvano.Debugging.Debugger.Log("REWARDEDVID", "Peticion de insterstitial enviada");
        }

        public void ShowInterstitialAd()
        {
            InterstitialCached = false;
            m_interstitial.Show();
        }

        #endregion

        #region Banner

        public void RequestBanner(Action onBannerObtained=null)
        {
            string id = GetAdUnitId(AdsCoreAdType.BANNER);

            m_bannerView = new BannerView(id, AdSize.Banner, AdPosition.Top);
            m_bannerLoadedCallback = onBannerObtained;
            m_bannerView.OnAdLoaded += OnBannerLoaded;

            if (Testing)
            {
                AdRequest request = new AdRequest.Builder().AddTestDevice(SystemInfo.deviceUniqueIdentifier).Build();
                m_bannerView.LoadAd(request);
            }
            else
            {
                AdRequest request = new AdRequest.Builder().Build();
                m_bannerView.LoadAd(request);
            }

            Telvano.Debugging.Debugger.Log("REWARDEDVID", "Peticion de banner enviada");
        }

        public void HideBanner() {
            Telvano.Debugging.Debugger.Log("REWARDEDVID", "Ocultar banner");

            m_bannerView.Hide();
        }

        public void ShowBanner()
        {
            m_bannerLoadedCallback = null;
            BannerCached = false;
            Telvano.Debugging.Debugger.Log("REWARDEDVID", "Mostrar banner");
            m_bannerView.Show();
        }

        #endregion

        #region Api

        public void RewardedVideo(Action successCallback, Action cancelCallback, Action errorCallback, Action preShowVideo=null)
        {
            // registro callbacks
            m_successCallback = successCallback;
            m_cancelCallback = cancelCallback;
            m_errorCallback = errorCallback;
            m_preShowVideoCallback = preShowVideo;

            // Si el video no esta cargado, entonces recargarlo y mostrarlo inmediatamente al cargar
            if( !m_rewardVideo.IsLoaded() )
            {
                m_showVideoImmediately = true;
                RequestVideoAd();
            }
            else
            {
                if( m_preShowVideoCallback != null )
                {
                    m_preShowVideoCallback();
                    m_preShowVideoCallback = null;
                }
                ShowVideoAd();
            }
        }

        public void PreloadRewardedVideo()
        {
            m_errorCallback = null;
            if (!m_rewardVideo.IsLoaded())
            {
                m_showVideoImmediately = false;
                RequestVideoAd();
            }
        }

        #endregion

        #region Video Handlers

        void OnVideoAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            if (OnRewardedVideoAdFailedDelegate != null) OnRewardedVideoAdFailedDelegate();
            Telvano.Debugging.Debugger.LogError("REWARDEDVID", "<color=#ff6666>Fallo al cargar video: " + args.Message+"</color>");

            if (Instance.m_errorCallback != null)
            {
                Instance.m_callErrorCallback = true;
            }
        }

        void OnVideoAdLoaded(object sender, EventArgs args)
        {
            if (OnRewardedVideoAdLoadedDelegate != null) OnRewardedVideoAdLoadedDelegate();
            Telvano.Debugging.Debugger.Log("REWARDEDVID", "<color=#ffcc00>video cargado</color>");
            if (m_showVideoImmediately)
            {
                if (m_preShowVideoCallback != null)
                {
                    m_preShowVideoCallback();
                    m_preShowVideoCallback = null;
                }
                ShowVideoAd();
            }
        }

        void OnVideoAdRewarded(object sender, Reward args)
        {
            Telvano.Debugging.Debugger.Log("REWARDEDVID", "<color=#ffcc00>VIDEO VISUALIZADO CORRECTAMENTE</color>");
            Instance.m_callSuccessCallback = true;

            PlayerPrefs.SetInt("VIDEO_COUNT", PlayerPrefs.GetInt("VIDEO_COUNT", 0) + 1);
        }

        void OnVideoAdClosed(object sender, EventArgs e)
        {
            Telvano.Debugging.Debugger.Log("REWARDEDVID", "<color=#ffcc00>video cerrado por el usuario</color>");
            Instance.m_callCancelCallback = !m_callSuccessCallback;
        }

        #endregion

        #region Interstitial Handlers

        void OnInterstitialLoaded(object sender, EventArgs args)
        {
            Telvano.Debugging.Debugger.Log("REWARDEDVID", "<color=#ffcc00>interstitial cargado</color>");
            InterstitialCached = true;
        }

        void OnInterstitialLoadedFailed(object sender, EventArgs args)
        {
            Telvano.Debugging.Debugger.LogError("REWARDEDVID", "<color=#ffcc00>ERROR CARGANDO INTERSTICIAL</color>");
            InterstitialCached = false;
        }

        #endregion

        #region Banner Handlers

        void OnBannerLoaded(object sender, EventArgs args)
        {
            Telvano.Debugging.Debugger.Log("REWARDEDVID", "<color=#ffcc00>banner cargado</color>");
            BannerCached = true;

            if (m_bannerLoadedCallback != null)
            {
                m_bannerLoadedCallback();
            }
        }

        #endregion

        public void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                if (m_cancelCallback != null)
                {
                    m_cancelCallback();
                    m_cancelCallback = null;
                }
            }
        }
    }
}
