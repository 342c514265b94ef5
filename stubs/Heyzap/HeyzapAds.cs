// Stand-in for Heyzap ads (Heyzap.HeyzapAds): start, the record of every ad call, and the listener answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>Every Show, ShowWithOptions and Hide (and the test suite), in order, e.g. "HZBannerAd.ShowWithOptions bottom".</summary>
        public static readonly List<string> Calls = new List<string>();

        internal static bool started;

        /// <summary>
        /// publisherKey and options are ignored, where the SDK sets itself up for that publisher;
        /// starting only sets the flag that the later ad calls read.
        /// </summary>
        public static void Start(string publisherKey, int options)
        {
            started = true;
            Engine.Log("heyzap: start");
        }

        public static void ShowMediationTestSuite()
        {
            Record("HeyzapAds.ShowMediationTestSuite");
        }

        internal static void Record(string call)
        {
            Calls.Add(call);
            Engine.Log("heyzap: " + call);
        }

        // This stand-in's state is cleared at each Engine.Reset.
        static HeyzapAds()
        {
            Engine.Resetting += OnResetting;
        }

        /// <summary>Runs the action on a later frame, as the service would answer.</summary>
        internal static void Later(Action action)
        {
            Engine.Later(action);
        }

        private static void OnResetting()
        {
            Calls.Clear();
            started = false;
            HZBannerAd.listener = null;
            HZInterstitialAd.listener = null;
            HZIncentivizedAd.listener = null;
            HZIncentivizedAd.fetched = false;
            HZIncentivizedAd.FailForTest = false;
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";

        public string Position;
    }

    public static class HZBannerAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        internal static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            HZBannerAd.listener = listener;
        }

        public static void ShowWithOptions(HZBannerShowOptions showOptions)
        {
            HeyzapAds.Record("HZBannerAd.ShowWithOptions " + showOptions.Position);
            HeyzapAds.Later(() => Tell(HeyzapAds.started ? "loaded" : "failed"));
        }

        public static void Hide()
        {
            HeyzapAds.Record("HZBannerAd.Hide");
        }

        // The listener set when the answer comes is the one told, as a listener swapped meanwhile would be.
        private static void Tell(string state)
        {
            if (listener != null)
            {
                listener(state, string.Empty);
            }
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        internal static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            HZInterstitialAd.listener = listener;
        }

        /// <summary>
        /// An interstitial counts as available as soon as Start has run, with nothing to load
        /// first, unlike the SDK, which reports one only once an ad has been fetched.
        /// </summary>
        public static bool IsAvailable()
        {
            return HeyzapAds.started;
        }

        public static void Show()
        {
            HeyzapAds.Record("HZInterstitialAd.Show");
            if (!IsAvailable())
            {
                HeyzapAds.Later(() => Tell("failed"));
                return;
            }
            HeyzapAds.Later(() =>
            {
                Tell("show");
                HeyzapAds.Later(() => Tell("hide"));
            });
        }

        private static void Tell(string state)
        {
            if (listener != null)
            {
                listener(state, string.Empty);
            }
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        /// <summary>Test setting: a rewarded video that is shown is not watched to the end ("incentivized_result_incomplete").</summary>
        public static bool FailForTest;

        internal static AdDisplayListener listener;
        internal static bool fetched;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            HZIncentivizedAd.listener = listener;
        }

        /// <summary>
        /// Once Start has run, the fetch always succeeds on a later frame, and before it, it always
        /// fails; unlike the SDK, it never fails for lack of an ad.
        /// </summary>
        public static void Fetch()
        {
            HeyzapAds.Later(() =>
            {
                if (HeyzapAds.started)
                {
                    fetched = true;
                    Tell("available");
                }
                else
                {
                    Tell("fetch_failed");
                }
            });
        }

        public static bool IsAvailable()
        {
            return fetched;
        }

        public static void Show()
        {
            HeyzapAds.Record("HZIncentivizedAd.Show");
            if (!IsAvailable())
            {
                HeyzapAds.Later(() => Tell("failed"));
                return;
            }
            bool complete = !FailForTest;
            HeyzapAds.Later(() =>
            {
                Tell("show");
                HeyzapAds.Later(() =>
                {
                    Tell(complete ? "incentivized_result_complete" : "incentivized_result_incomplete");
                    Tell("hide");
                });
            });
        }

        private static void Tell(string state)
        {
            if (listener != null)
            {
                listener(state, string.Empty);
            }
        }
    }
}
