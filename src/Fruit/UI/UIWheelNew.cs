/*
 * Config-driven version of the wheel page. Init, started on awake, loads the wheel atlas, creates
 * one WheelItem per Turntable entry, and records each entry's WheelItemData and its reward amount
 * by task name. It then builds sector angle ranges from that list. A play uses a free spin if one
 * is left, otherwise it marks the spin as an ad spin, then calls RotateWheel. GetRandomEntry picks
 * an entry weighted by the free or ad probabilities, and GetReward opens the popup that matches
 * the reward name. Wheel data is loaded on enable and saved on destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FennoLix;
using FennoLix.Page;
using Fruit.Data;
using Fruit.Server;
using DG.Tweening;
using Game.Cfg;
using Game.Fruits;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UniRx.Async;
using UnityEngine.UI;
using TMPro;
using ObreNo.AdsManager;
using UnityEngine.U2D;
using Random = UnityEngine.Random;


namespace Fruit.UI
{
    // 转盘
    public partial class UIWheelNew : PageBase
    {
        /// <summary>
        /// Task name to reward amount, filled in Init. Add throws if two entries share a Task name.
        /// </summary>
        private Dictionary<string, float> _rewardValue = new Dictionary<string, float>();
        public const string PATH = "Wheel/Prefab/UIWheel";
        public GameObject Wheel;
        public GameObject rvIcon;
        public TextMeshProUGUI freeCountText;
        private WheelData _data;
        public Button playBtn;
        public Button closeBtn;
        private SpriteAtlas _atlas;
        private CancellationTokenSource _cts;

        private bool _watchRV;
        private List<WheelItemData> wheelItemDatas = new List<WheelItemData>();
        public GameObject wheelItemPrefab;
        /// <summary>
        /// Maps a two-character reward category to a sprite name in the wheel atlas.
        /// </summary>
        Dictionary<String, String> spriteNames = new Dictionary<string, string>();
        public CricleGridLayout CricleGridLayout;

        public class AngleArea
        {
            public WheelItemData reward;
            public float min;
            public float max;
        }
        
        private AngleArea[] _angleAreaArray;

        public int TicketCount
        {
            set { freeCountText.text = $"剩余{value}次"; }
        }

        protected override void OnPageAwake()
        {
            base.OnPageAwake();
            playBtn.AddButtonClick(OnPlayClick, this);
            closeBtn.AddButtonClick(Close, this);
            // 测试
            WheelData.WheelTicketCount.Value = 10;
            // Init is async void, so awake returns before the atlas loads. Until Init finishes,
            // wheelItemDatas and _angleAreaArray are empty.
            Init();
            
        }

        protected override void OnPageCreate(Arguments arg)
        {
            base.OnPageCreate(arg);
        }

        protected override void OnPageClose()
        {
            // Reverses the IsClick = false set in OnEnable.
            GameMessage.Instance.IsClick = true;
        }

        protected override void OnPageDestroy()
        {
            base.OnPageDestroy();
            _data.SaveAsync().Forget();
        }
        void OnEnable()
        {
            LoadData();
            ShowCloseButton();
            GameMessage.Instance.IsClick = false;
        }
        private async void  Init()
        {
            var _wheelConfig = Peach.GetCfg<Turntable>();
            int wheelItemCount = _wheelConfig.GetEntryCount();
            // Integer division, e.g. 8 entries give 45° and 7 give 51°.
            CricleGridLayout.Angle = 360 / wheelItemCount;
            spriteNames.Add("红包","hongbao");
            spriteNames.Add("炸弹","zhadan");
            spriteNames.Add("步数","bushu");
            _atlas = new SpriteAtlas();
            _atlas = await Peach.LoadAsync<SpriteAtlas>("Wheel/Atlas/Atlas", null);
            // Keys are read from 1 to the entry count, so config keys must run without gaps from
            // 1.
            for (int i = 1; i <= wheelItemCount; i++)
            {
                WheelItem localItem = Instantiate(wheelItemPrefab, Wheel.transform).GetComponent<WheelItem>();
                TurntableEntry entry = _wheelConfig.GetEntryByKey(i);
                WheelItemData data = new WheelItemData(entry.Task, entry.Reward, entry.FreeProbability,
                    entry.RVprobability);
                wheelItemDatas.Add(data);
                
                // Takes the characters at index 2 and 3, e.g. "少量红包" gives "红包". The result must
                // be a spriteNames key, and names shorter than four characters throw.
                string str = data.Type.Substring(2,2);
                // The amount is shown with float formatting, e.g. 50 displays as "50".
                localItem.UpdateWheelItem(_atlas.GetSprite(spriteNames[str]), data.Amount.ToString());
                _rewardValue.Add(entry.Task,entry.Reward);
            }

            _angleAreaArray = CalculateAngle(wheelItemDatas);
        }

        /// <summary>
        /// Same sector maths as UIWheel: with 8 entries, sector i spans 45i+10 to 45(i+1)-10
        /// degrees.
        /// </summary>
        private AngleArea[] CalculateAngle(List<WheelItemData> rewardList)
        {
            int angle = 360 / rewardList.Count;
            AngleArea[] array = new AngleArea[rewardList.Count];
            int inflate = 10;
            int offset = 0;
            for (int i = 0; i < rewardList.Count; i++)
            {
                array[i] = new AngleArea
                {
                    reward = rewardList[i],
                    min = i * angle + inflate - offset,
                    max = (i + 1) * angle - inflate - offset
                };
                Debug.Log($"{array[i].min},{array[i].max}");
            }

            return array;
        }

        /// <summary>
        /// No ad is shown here. When free spins are used up, only _watchRV is set to true.
        /// </summary>
        public async void OnPlayClick()
        {
            if (WheelData.WheelTicketCount.Value <= 0) return;
            if (WheelData.FreeCount.Value <= 0)
            {
                _watchRV = true;
            }
            else
            {
                _watchRV = false;
                WheelData.FreeCount.Value--;
            }
            await RotateWheel();
            
        }
        
        /// <summary>
        /// progress gets the float amount, while rewardValue truncates it, e.g. 12.7 becomes 12. A
        /// name missing from _rewardValue throws, and names outside the cases open no popup.
        /// </summary>
        void GetReward(string reward)
        {
            PopupOpenType data = new PopupOpenType() ;
            RedpacketType type = new RedpacketType();
            type.type = RedPacketSourceType.Wheel;
            type.progress = _rewardValue[reward];
            data.rewardValue = (int) _rewardValue[reward];
            switch (reward)
            {
                // 步数
                case "少量步数":
                case "大量步数":
                case "海量步数":
                    data.popup = PopupType.SupplyStep;
                    Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup1", data);
                    break;
                // 炸弹
                case "大量炸弹":
                case "海量炸弹":
                    data.popup = PopupType.SupplyBomb;
                    Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup1", data);
                    break;
                // 红包
                case "少量红包":
                case "大量红包":
                case "海量红包":
                    Peach.OpenPageAsyncForget(Consts.page_red_packet_info_path, type);
                    break;
            }

        }
        private AngleArea SelectArea(WheelItemData entry)
        {
            return _angleAreaArray.Where(x => x.reward == entry).First();
        }

        /// <summary>
        /// Cumulative weighted pick. rand lies in [0, 1], and the chosen probabilities are summed
        /// in list order until the sum reaches rand. E.g. with 0.5, 0.3 and 0.2, rand 0.65 passes
        /// 0.5 and stops at 0.8, so the second entry is chosen.
        /// </summary>
        public WheelItemData GetRandomEntry(bool rv)
        {
            WheelItemData randomEntry = null;
            var maxValue = 1f;
                            float rand =UnityEngine.Random.Range(0f, maxValue);
                 Debug.Log($"random:{rand}");
            float cumulativeProbability = 0.0f;
            foreach (var entry in wheelItemDatas)
            {
                if (rv) {
                    cumulativeProbability += entry.RvProbability;
                } else {
                    cumulativeProbability += entry.FreeProbability;
                } 
               
                if (rand <= cumulativeProbability)
                {
                    randomEntry = entry;
                    break;
                }
                
            }
            // If the probabilities sum to less than rand, the last entry is returned; an empty
            // list throws here.
            if (randomEntry == null)
            {
                randomEntry = wheelItemDatas[wheelItemDatas.Count - 1];
            }
            Debug.Log(randomEntry.Type);
            Debug.Log(randomEntry.FreeProbability);
            return randomEntry;
        }

        /// <summary>
        /// Play is disabled with no tickets left; the ad icon shows once free spins are used up.
        /// </summary>
        private void UpdatePage()
        {
            TicketCount = WheelData.WheelTicketCount.Value;
            if (WheelData.WheelTicketCount.Value <= 0)
            {
                playBtn.interactable = false;
            }
            else
            {
                playBtn.interactable = true;
            }
            rvIcon.SetActive(WheelData.FreeCount.Value <= 0);
        }

        /// <summary>
        /// Keeps the close button hidden for the configured duration, then shows it.
        /// </summary>
        public async void ShowCloseButton()
        {
            closeBtn.SetActive(false);
            await Delay(PlayerDataManager.Instance.BaseConfig.close_button_show_duration);
            closeBtn.SetActive(true);
        }
        private void LoadData()
        {
            // Loads the saved wheel data and passes it the server's current day of the month
            // before refreshing the page.
            _data = Peach.LoadData<WheelData>();
            _data.Init(ServerManager.ServerTime.Today.Day);
            UpdatePage();
        }
    }
}
