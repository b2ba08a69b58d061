/*
 * Spin-wheel popup page. On awake it reads the Turntable config, binds the remaining-count text to
 * WheelData.WheelTicketCount, plays the open animation and builds the angle range of each of eight
 * reward sectors. OnEnable loads the day's WheelData and sets the play button and ad icon. A play
 * needs a ticket: it uses a free spin if one is left, otherwise it shows a rewarded ad, and then
 * calls RotateWheel. Closing scales the page down before Close. Destroying the page saves the
 * wheel data.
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
using Singleton;
using ObreNo.AdsManager;
using static Fruit.Server.GameManager;
using UnityEngine.U2D;
using Random = UnityEngine.Random;

namespace Fruit.UI
{
    public partial class UIWheel : PageBase
    {
        public const string PATH = "Wheel/Prefab/UIWheel";
        private Turntable _wheelConfig;
        public GameObject Wheel;
        public GameObject rvIcon;
        public TextMeshProUGUI freeCountText;
        private WheelData _data;
        public Button playBtn;
        public Button closeBtn;
        /// <summary>
        /// The degree range, from min to max, in which the wheel may stop for one reward.
        /// </summary>
        public class AngleArea
        {
            public TurntableEntry reward;
            public float min;
            public float max;
        }

        private AngleArea[] _angleAreaArray;

        private CancellationTokenSource _cts;
        public Transform ui;
        
        /// <summary>
        /// True only when this spin was paid for by an ad that reported success.
        /// </summary>
        private bool _watchRV;

        /// <summary>
        /// Setter only; both callers pass WheelTicketCount, so the label shows tickets left.
        /// </summary>
        public int TicketCount
        {
            set
            {
                freeCountText.text = $"剩余{value}次";
            }
        }

        protected override void OnPageAwake()
        {
            base.OnPageAwake();
            _wheelConfig = Peach.GetCfg<Turntable>();
            playBtn.AddButtonClick(OnPlayClick, this);
            closeBtn.AddButtonClick(ClosePage, this);
            // AddTo ties the subscription to this page, so it is disposed with it.
            WheelData.WheelTicketCount.Subscribe(x => { TicketCount = x; }).AddTo(this);
            // Called directly so that the scale-in animation also plays on awake.
            OnPageCreate(null);
            List<TurntableEntry> rewardList = new List<TurntableEntry>();
            rewardList.Add(_wheelConfig.GetEntryByKey(1));
            rewardList.Add(_wheelConfig.GetEntryByKey(2));
            rewardList.Add(_wheelConfig.GetEntryByKey(3));
            rewardList.Add(_wheelConfig.GetEntryByKey(4));
            rewardList.Add(_wheelConfig.GetEntryByKey(5));
            rewardList.Add(_wheelConfig.GetEntryByKey(6));
            // List position decides the sector: index i gets sector i. Key 8 therefore takes
            // sector 6 and key 7 takes sector 7.
            rewardList.Add(_wheelConfig.GetEntryByKey(8));
            rewardList.Add(_wheelConfig.GetEntryByKey(7));
            _angleAreaArray = CalculateAngle(rewardList);
            // Paired with DeletePopup in OnPageClose.
            PopupManager.Instance.AddPopup();
        }
        protected override void OnPageCreate(Arguments arg)
        {
            base.OnPageCreate(arg);
            // Pop-in: the page starts at 0.33 scale, overshoots to 1.1 with OutBack, then snaps to
            // 1.
            ui.SetScale(Vector3.one * 0.33f);
            ui.DOScale(new Vector3(1.1f,1.1f,1.1f), 0.5f).SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    ui.localScale = Vector3.one;
                });
        }

        protected override void OnPageClose()
        {
            PopupManager.Instance.DeletePopup();
        }

        protected override void OnPageDestroy()
        {
            base.OnPageDestroy();
            // Fire-and-forget save; it is not awaited when the page is destroyed.
            _data.SaveAsync().Forget();
        }
        void OnEnable()
        {
            LoadData();
            ShowCloseButton();
            GameMessage.Instance.IsClick = false;
        }
        /// <summary>
        /// angle uses integer division. With 8 entries it is 45, and sector i spans 45i+10 to
        /// 45(i+1)-10, so i=0 gives 10..35 and i=7 gives 325..350; inflate trims 10° from each
        /// edge. Degrees left over when 360 is not divisible go unused, and an empty list divides
        /// by zero.
        /// </summary>
        private AngleArea[] CalculateAngle(List<TurntableEntry> rewardList)
        {
            int angle = 360 / rewardList.Count;
            AngleArea[] array = new AngleArea[rewardList.Count];
            int inflate = 10;
            // Zero here; a non-zero value would shift every range by that many degrees.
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
        /// Free spins are used first. Once they are gone an ad is shown, and the wheel spins
        /// only when the ad reports success, with _watchRV set. The ticket count is not changed
        /// here.
        /// </summary>
        public async void OnPlayClick()
        {
            if (WheelData.WheelTicketCount.Value <= 0) return;
            if (WheelData.FreeCount.Value <= 0)
            {
                var result = await AdsManager.Instance.ShowAd(
                    "ad_common",
                    EventKeys.ad_turntablereward
                );
                if (!result) return;
                _watchRV = result;
            }
            else
            {
                _watchRV = false;
                WheelData.FreeCount.Value--;
            }
            await RotateWheel();
            
        }

        private AngleArea SelectArea(TurntableEntry entry)
        {
            // Compares by reference; First throws if the entry is not among the eight listed in
            // OnPageAwake.
            return _angleAreaArray.Where(x => x.reward == entry).First();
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
            await Delay(Singleton.CSharpSingleton<PlayerDataManager>.Instance.BaseConfig.close_button_show_duration);
            closeBtn.SetActive(true);
        }
        private void LoadData()
        {
            _data = Peach.LoadData<WheelData>();
            // Passes the server's current day of the month to the wheel data.
            _data.Init(ServerManager.ServerTime.Today.Day);
            UpdatePage();
        }

        private void ClosePage()
        {
            // Scales down to 0.66 over 0.5 s and closes when that tween completes.
            ui.DOScale(Vector3.one * 0.66f, 0.5f).OnComplete(() => { Close(); });
        }
    }
}
