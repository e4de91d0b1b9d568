using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded video ads: checks that one is ready, then plays it and reports when it was watched
/// to the end.
/// </summary>
public class ADManager : MonoBehaviour
{
    public static ADManager Inst;

    const string REWARD_PLACEMENT_ID = "rewardedVideo";

    public delegate void OnAdRewardLoadComplete();
    public delegate void OnAdRewardLoadFault();
    public delegate void OnAdRewardFinishCallBack();

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Calls onReady when a rewarded ad is ready, else onFault.
    /// </summary>
    public void CheckRewardIsReady(OnAdRewardLoadComplete onReady, OnAdRewardLoadFault onFault)
    {
        if (Advertisement.IsReady(REWARD_PLACEMENT_ID))
        {
            if (onReady != null)
                onReady();
        }
        else
        {
            if (onFault != null)
                onFault();
        }
    }

    /// <summary>
    /// Plays the rewarded ad; onFinished runs only when it was watched to the end.
    /// </summary>
    public void ShowRewardAD(OnAdRewardFinishCallBack onFinished)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            print("影片播放結果 : " + result);
            if (result == ShowResult.Finished && onFinished != null)
                onFinished();
        };

        Advertisement.Show(REWARD_PLACEMENT_ID, options);
    }
}
