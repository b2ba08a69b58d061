/*
 * Keeps rewarded-video limits: when the last ad played and how many played today. OnLoad wraps
 * each serialized field in a static ReactiveProperty whose subscriber writes the new value back
 * and saves, so other code changes state by setting Value. CanRv joins the daily cap to a
 * server-set switch, and IsRvTooFast enforces a minimum gap measured in server time.
 */
using Fruit.Server;
using HWFramework;
using Newtonsoft.Json;
using FennoLix.Data;
using UniRx;
using UnityEngine;

namespace Fruit.Data
{
    [System.Serializable]
    public class RewardVideoData : DataBase
    {
        public override string DataPath
        {
            get { return "RewardVideoData"; }
        }
        
        [SerializeField]
        private int _lastRvTime = 0;
        public static ReactiveProperty<int> LastRvTime { get; private set; }

        [SerializeField] 
        private int _todayRvCount = 0;
        public static ReactiveProperty<int> TodayRvCount { get; private set; }
        /// <summary>
        /// Needs OnLoad to have run first, since TodayRvCount is created there.
        /// </summary>
        public static bool CanRv => TodayRvCount.Value < Consts.max_rv_count && ServerCanRv;

        //可以播放
        public static bool ServerCanRv
        {
            get { return _serverCanRv; }
            set
            {
                _serverCanRv = value;
            }
        }

        private static bool _serverCanRv = true;
        
        public static bool IsRvTooFast
        {
            get
            {
                var now = ServerManager.ServerTime.Now;
                var lastRvTime = Utility.UnixTimeStampToDateTime(LastRvTime.Value);
                // With rv_interval at 5, an ad shown 3 seconds after the last one counts as too
                // fast.
                return (now-lastRvTime).TotalSeconds < Consts.rv_interval ;
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            // This must exist before the day check below, because IsToday reads LastRvTime.Value.
            LastRvTime = new ReactiveProperty<int>(_lastRvTime);
            // UniRx emits the current value on subscribe, so this also saves once at load.
            LastRvTime.Subscribe(x =>
            {
                _lastRvTime = x;
                Save();
            });
            // The zeroed count reaches disk when TodayRvCount's subscription fires just below.
            if (!IsToday())
            {
                _todayRvCount = 0;
            }

            TodayRvCount = new ReactiveProperty<int>(_todayRvCount);
            TodayRvCount.Subscribe(x =>
            {
                _todayRvCount = x;
                Save();
            });
        }

        private static bool IsToday()
        {
            var now = ServerManager.ServerTime.Now;
            var lastRvTime = Utility.UnixTimeStampToDateTime(LastRvTime.Value);
            return now.Year == lastRvTime.Year && now.Month == lastRvTime.Month && now.Day == lastRvTime.Day;
        }
    }
}
