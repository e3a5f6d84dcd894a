// Stand-in for VoxelBusters Native Plugins (rate my app, share sheet): plain; counts what it is asked.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult
    {
        CLOSED
    }

    public class ShareSheet
    {
        public string Text;
    }

    public class RateMyApp
    {
        public int ReviewsAsked;

        public void AskForReviewNow()
        {
            ReviewsAsked++;
            Debug.Log("NPBinding.Utility.RateMyApp.AskForReviewNow");
        }
    }

    public class Utility
    {
        public readonly RateMyApp RateMyApp = new RateMyApp();
    }

    public class UI
    {
        public void SetPopoverPointAtLastTouchPosition()
        {
            Debug.Log("NPBinding.UI.SetPopoverPointAtLastTouchPosition");
        }
    }

    public class Sharing
    {
        public int SheetsShown;

        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            SheetsShown++;
            Debug.Log("NPBinding.Sharing.ShowView: " + sheet.Text);
            if (onCompletion != null)
            {
                // Completes at once with CLOSED, inside ShowView; the plugin calls back only after
                // its native share sheet is dismissed.
                onCompletion(eShareResult.CLOSED);
            }
        }
    }

    public static class NPBinding
    {
        public static Utility Utility { get; private set; } = new Utility();
        public static UI UI { get; private set; } = new UI();
        public static Sharing Sharing { get; private set; } = new Sharing();

        public static void Reset()
        {
            Utility = new Utility();
            UI = new UI();
            Sharing = new Sharing();
        }
    }
}
