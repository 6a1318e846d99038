// Stand-in for the ad network's assistant: no ad is shown here. An interstitial closes at once; a
// reward video follows two serialized flags (ready, watched to the end), both true unless a scene
// or a test sets them.
using System;
using UnityEngine;

public class AdAssistant : MonoBehaviour
{
    public float timeBetweenTwoAds;
    [SerializeField] bool videoReady = true;
    [SerializeField] bool videoWatched = true;

    public static AdAssistant Instance => (AdAssistant)FindObjectOfType(typeof(AdAssistant));

    public void HideBanner()
    {
    }

    public void ShowInterstitial(Action onClosed) => onClosed();

    public bool isRewardVideoReady() => videoReady;

    public void ShowVideoReward(Action onCompleted, Action onNotCompleted) => (videoWatched ? onCompleted : onNotCompleted)();
}
