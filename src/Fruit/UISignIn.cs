/*
 * Seven-day sign-in page. Opening it stamps the server time into SignInData.LastClickPageTime and
 * draws each day cell from the player's SignInInfo. Signing in needs a true result from the ad
 * call first. Then the server is told, the local count is advanced and claiming closed, the page
 * redrawn, and a red-packet popup opened with the configured reward for the day just claimed.
 * Closing turns click interception back on, logs an event and calls ShowInteractiveAd.
 */
using ObreNo.AdsManager;
using FennoLix;
using FennoLix.Page;
using FennoLix.SdkBridge;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Game.Cfg;
using Game.Fruits;
using Fruit.Data;
using Fruit.Server;

namespace Fruit
{


    /// <summary>
    /// 签到界面
    /// </summary>
    public class UISignIn : PageBase
    {
        /// <summary>
        /// 签到项
        /// </summary>
        public SignInItem[] SignInItems;

        /// <summary>
        /// 按钮 - 签到
        /// </summary>
        public Button BtnSignIn;

        /// <summary>
        /// 按钮 - 关闭
        /// </summary>
        public Button BtnClose;

        /// <summary>
        /// 组件设置
        /// </summary>
        protected override void OnPageAwake()
        {
            // Exactly seven cells are expected, one per day. With any other count the page logs an
            // error and wires neither button.
            if (SignInItems.Length != 7)
            {
                Debug.LogError("UISignIn bind error!");
                return;
            }

            BtnSignIn.onClick.AddListener(OnClickSignIn);
            BtnClose.onClick.AddListener(Close);
        }

        /// <summary>
        /// 页面创建
        /// </summary>
        protected override void OnPageCreate(Arguments args)
        {
            base.OnPageCreate(args);
            // The stamp is cast to int. SignInInfoTip reads it to keep its tip hidden until the
            // server date changes.
            SignInData.LastClickPageTime.Value = (int) ServerManager.ServerTime.NowStamp;
            UpdatePage();

            GameMessage.Instance.IsClick = false; //是否拦截点击
            LogEvent(EventKeys.cus_sign);
        }

        /// <summary>
        /// 页面关闭
        /// </summary>
        protected override void OnPageClose()
        {
            base.OnPageClose();
            GameMessage.Instance.IsClick = true; //是否拦截点击
            LogEvent(EventKeys.cus_sign_close);
            AdsManager.Instance.ShowInteractiveAd();
        }

        /// <summary>
        /// 刷新UI
        /// </summary>
        private void UpdatePage()
        {
            var signInInfo = PlayerDataManager.Instance.SignInInfo;

            for (int i = 0, len = SignInItems.Length; i < len; i++)
            {
                var signInItem = SignInItems[i];
                var curDay = i + 1;
                // Only the cell right after the claimed days is claimable, and only while
                // CanSignIn holds. E.g. with 2 days claimed, days 1-2 show claimed, day 3
                // claimable, and days 4-7 neither.
                var canSignIn = curDay == signInInfo.already_sign_in_day + 1 && signInInfo.CanSignIn;
                signInItem.Init(curDay, signInInfo.already_sign_in_day >= curDay, canSignIn);
            }

            BtnSignIn.interactable = signInInfo.CanSignIn;
            // The close button is hidden on every redraw and reappears after
            // close_button_show_duration from the base config.
            BtnClose.gameObject.SetActive(false);
            Peach.Delay(PlayerDataManager.Instance.BaseConfig.close_button_show_duration,
                () => { BtnClose.gameObject.SetActive(true); });
        }

        /// <summary>
        /// 点击签到
        /// </summary>
        private void OnClickSignIn()
        {
            LogEvent(EventKeys.cus_sign_open);
            StartSignIn();
        }

        /// <summary>
        /// 开始签到
        /// </summary>
        private async void StartSignIn()
        {
            var playerDataManager = PlayerDataManager.Instance;
            // 播放视频
            if (!await AdsManager.Instance.ShowAd("ad_common", EventKeys.ad_sign))
            {
                return;
            }

            // The server call is not awaited. Local data is updated at once: the day count goes up
            // by one and can_sign_in becomes 0.
            ServerManager.StartSignIn();
            var data = playerDataManager.SignInInfo;
            data.already_sign_in_day++;
            data.can_sign_in = 0;
            playerDataManager.UpdateSignInInfo(data);

            // 刷新页面
            UpdatePage();

            // 红包进度（由红包popup增加）
            var signInConfig = FennoLix.Peach.GetCfg<SignIn>();
            // already_sign_in_day is now the day just claimed, counted from 1, so day 1 reads
            // entry 0 of the SignIn config.
            var signInEntry = signInConfig.GetEntryByIndex(data.already_sign_in_day - 1);
            var value = signInEntry.Reward;

            // 打开红包popup
            var redpacketType = new RedpacketType()
            {
                progress = value,
                type = RedPacketSourceType.SignIn
            };
            FennoLix.Peach.OpenPageAsyncForget(Consts.page_red_packet_info_path, redpacketType);
        }

        private static void LogEvent(string key)
        {
            Peach.SdkMgr.LogEvent(key, EventKeys.Uid, EventPlatform.All);
        }
    }
}
