// Stand-ins for the ad services (interstitials, IAS banners, rewarded video): no ad is shown and nothing is paid.
using UnityEngine;

/// <summary>Interstitials: a request loads one at once; showing one only counts it.</summary>
public class AdmobManager : MonoBehaviour
{
    public static AdmobManager instance;

    public static int InterstitialsShown;
    private bool isInterstitialLoaded;

    void Awake()
    {
        instance = this;
    }

    public void RequestInterstitial(bool isTesting)
    {
        isInterstitialLoaded = true;
        UiManager.Instance.FncStatusAdmobInterstitialAd(true);
    }

    public void ShowInterstitial()
    {
        if (!isInterstitialLoaded) return;
        isInterstitialLoaded = false;
        InterstitialsShown++;
        UiManager.Instance.FncStatusAdmobInterstitialAd(false);
    }
}

/// <summary>House-ad banners: resetting moves to the next banner and reports the change.</summary>
public class IAS_Manager : MonoBehaviour
{
    public static IAS_Manager Instance;

    public int BannerIndex;

    void Awake()
    {
        Instance = this;
    }

    public void ResetMainBanners()
    {
        BannerIndex++;
        UiManager.Instance.FncIasAdvertChanged(true);
    }
}

/// <summary>Rewarded video: the request is recorded; no video plays and no reward is given.</summary>
public class RewardedAdsPlacement : MonoBehaviour
{
    public bool IsVideoRequested;

    public void VideoAdStatus(bool isRequested)
    {
        IsVideoRequested = isRequested;
    }
}
