// Stand-in for the analytics package: Instance is the Analytics component that woke last, and
// gua.sendEventHit prints the event instead of sending it.
using System;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static Analytics Instance { get; private set; }

    public static readonly GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();

    private void Awake()
    {
        Instance = this;
    }
}

public class GoogleUniversalAnalytics
{
    public void sendEventHit(string eventCategory, string eventAction, string eventLabel, int eventValue)
    {
        Console.WriteLine("analytics: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + eventValue);
    }
}
