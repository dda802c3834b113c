// Stand-in for the ad network (not rebuilt): a video is ready while the host says so, plays for a
// fixed time and rewards; an interstitial is always ready. Both print when they play.
using System;
using System.Collections;
using UnityEngine;

public class AdsManager : SingletonMono<AdsManager>
{
    public enum AdsVideoEndError
    {
        None,
        NoVideo
    }

    public bool VideoReady = true;

    private bool mWatching;

    public bool IsVideoAvaiable()
    {
        return VideoReady;
    }

    public bool IsWatchingVideoAds()
    {
        return mWatching;
    }

    public void ShowVideo(Action<AdsVideoEndError> callback)
    {
        if (!VideoReady)
        {
            callback(AdsVideoEndError.NoVideo);
            return;
        }
        StartCoroutine(PlayVideo(callback));
    }

    private IEnumerator PlayVideo(Action<AdsVideoEndError> callback)
    {
        Console.WriteLine("ads: video plays");
        mWatching = true;
        yield return new WaitForSeconds(1);
        mWatching = false;
        callback(AdsVideoEndError.None);
    }

    public bool IsInterstitialAvaiable()
    {
        return true;
    }

    public void ShowInterstitial()
    {
        Console.WriteLine("ads: interstitial plays");
    }
}
