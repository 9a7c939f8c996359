using System.Collections.Generic;

namespace QuavaRa
{
    /// <summary>
    /// Settings the server may replace: in-app items by id, the video reward and cooldown, and the
    /// interstitial frequencies.
    /// </summary>
    [System.Serializable]
    public class RemoteData
    {
        public Dictionary<string, InAppData> InAppItems { get; set; } = new Dictionary<string, InAppData>();
        public List<WheelItem> WheelItems { get; set; } = new List<WheelItem>();
        public int WatchVideoReward { get; set; } = 100;
        public int DelayBetweenRewardedVideo { get; set; } = 300;
        public int InterstitialLevelFrequency { get; set; } = 3;
        public int RestartsToInterstitial { get; set; } = 5;

        public RemoteData()
        {
        }

        public RemoteData(List<InAppDataWithId> inAppItems, List<WheelItem> wheelItems)
        {
            foreach (var item in inAppItems)
            {
                InAppItems[item.Id] = new InAppData { Type = item.Type, Value = item.Value };
            }
            WheelItems = wheelItems ?? WheelItems;
        }
    }
}
