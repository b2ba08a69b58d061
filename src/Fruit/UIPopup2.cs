/*
 * Shows a red-packet offer popup of either the Congratulation or the Online kind, and opens the
 * red packet info page as the reward. The Congratulation kind first spends a free red packet from
 * FreeRedPacketData and falls back to a rewarded ad when none remain; the Online kind always needs
 * an ad. UpdatePage runs only after the async atlas load. RedpacketType, declared here, carries a
 * source type and a progress value to the opened page. Both buttons end in the same shrink tween
 * and Close.
 */
using DG.Tweening;
using FennoLix;
using FennoLix.Page;
using FennoLix.SdkBridge;
using Singleton;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Fruit
{
    //提示页面2
    public class UIPopup2 : PageBase
    {
        public Image titleImage;
        public TextMeshProUGUI ADText;
        public TextMeshProUGUI closeText;
        public Image rewardImage;
        public Image titleBG;
        public Button buttonAD;
        public Button buttonClose;
        public Image AD;
        public Transform ui;

        private PopupType pageType;

        private FreeRedPacketData freeRedPacketData;

        private Game.Cfg.Task task;

        private float timer;
        private float _freeLevel;

        private const string _clear = "hb_z1";
        private const string _congratulation = "hb_z2";
        private const string _online = "hb_z3";

        private SpriteAtlas _atlas;

        /// <summary>
        /// Whether the last rewarded ad completed; reset on each enable.
        /// </summary>
        private bool _watchRV = false;

        private bool _showWatchRV = true;

        protected override void OnPageAwake()
        {
            buttonAD.AddButtonClick(Reward, this);
            buttonClose.AddButtonClick(ClosePage, this);
            task = Peach.GetCfg<Game.Cfg.Task>();
            _freeLevel = task.GetEntryByKey((int)TaskType.FreeLevel).Reward;
        }

        protected override void OnPageCreate(Arguments args)
        {
            PopupOpenType type = args.Get<PopupOpenType>(0);
            pageType = type.popup;
            LoadSprite();
        }

        protected override void OnPageClose()
        {
            PopupManager.Instance.DeletePopup();
        }

        protected override void OnPopupResume()
        {
            base.OnPopupResume();
        }

        private void OnEnable()
        {
            freeRedPacketData = Peach.LoadData<FreeRedPacketData>();
            // Loaded and initialised with the server's day of month; UpdatePage and Reward then
            // read the static FreeRedPacketData.FreeRedPacket.
            freeRedPacketData.Init(Fruit.Server.ServerManager.ServerTime.Today.Day);
            MonoSingleton<Game.Fruits.GameMessage>.Instance.IsClick = false;
            timer = 0;
            // Hidden until Update's timer passes close_button_show_duration.
            buttonClose.SetActive(false);

            ui.SetScale(Vector3.one * 0.33f);
            ui.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetEase(Ease.OutBack).OnComplete(() => {
                ui.localScale = Vector3.one;
            });
            ObreNo.AdsManager.AdsManager.Instance.ShowNativeAd(EventKeys.ad_nativebottom);
            PopupManager.Instance.AddPopup();

            _watchRV = false;
        }

        private void Update()
        {
            timer += Time.deltaTime;
            if (!buttonClose.GetActive() && timer > PlayerDataManager.Instance.BaseConfig.close_button_show_duration)
            {
                buttonClose.SetActive(true);
            }
        }

        /// <summary>
        /// Also overwrites pageType with the argument, which LoadSprite passes from that same
        /// field.
        /// </summary>
        private void UpdatePage(PopupType popupType)
        {
            _showWatchRV = true;
            pageType = popupType;
            switch (pageType)
            {
                case PopupType.Congratulation:
                    titleImage.sprite = _atlas.GetSprite(_congratulation);
                    // The ad icon shows only when no free red packets remain. For example,
                    // FreeRedPacket 1 hides the icon, and Reward spends that packet instead of
                    // showing an ad.
                    AD.SetActive(FreeRedPacketData.FreeRedPacket.Value <= 0);
                    _showWatchRV = FreeRedPacketData.FreeRedPacket.Value <= 0;
                    break;
                case PopupType.Online:
                    AD.SetActive(true);
                    titleImage.sprite = _atlas.GetSprite(_online);
                    break;
            }
        }

        private async void LoadSprite()
        {
            _atlas = new SpriteAtlas();
            _atlas = await Peach.LoadAsync<SpriteAtlas>("PopUp/Atlas/Atlas");
            Debug.Log("加载图片完成");
            UpdatePage(pageType);
        }

        public async void Reward()
        {
            // Disabled before any await so that repeated taps do not start a second grant.
            buttonAD.interactable = false;
            ObreNo.AdsManager.AdsManager.Instance.RemoveAD();
            switch (pageType)
            {
                case PopupType.Congratulation:
                    // Uses a free red packet if one is left and decrements the count; otherwise
                    // the page opens only when ShowAd returns true.
                    if (FreeRedPacketData.FreeRedPacket.Value > 0)
                    {
                        FreeRedPacketData.FreeRedPacket.Value -= 1;
                        OpenRewardPage(Fruit.Server.RedPacketSourceType.InLevel);
                    }
                    else
                    {
                        _watchRV = await ObreNo.AdsManager.AdsManager.Instance.ShowAd("ad_common", EventKeys.ad_drop);
                        if (_watchRV)
                        {
                            OpenRewardPage(Fruit.Server.RedPacketSourceType.InLevel);
                        }
                    }
                    break;
                case PopupType.Online:
                    _watchRV = await ObreNo.AdsManager.AdsManager.Instance.ShowAd("ad_common", EventKeys.ad_online);
                    if (_watchRV)
                    {
                        OpenRewardPage(Fruit.Server.RedPacketSourceType.OnLineAward);
                    }
                    break;
            }
            // Closes whether or not the ad completed. ClosePage is not called on this path, so no
            // close event or interstitial fires.
            PlayCloseAnimation();
        }

        public async void ShowCloseButton()
        {
            buttonClose.SetActive(false);
            await Delay(PlayerDataManager.Instance.BaseConfig.close_button_show_duration);
            buttonClose.SetActive(true);
        }

        private void ClosePage()
        {
            // Close-button path: removes the native ad, shows the interstitial every time, logs a
            // close event for the current kind, then shrinks the panel.
            ObreNo.AdsManager.AdsManager.Instance.RemoveAD();
            //广告全退弹
            ObreNo.AdsManager.AdsManager.Instance.ShowInstansClose();
            switch (pageType)
            {
                case PopupType.Congratulation:
                    Peach.SdkMgr.LogEvent(EventKeys.cus_drop_close, EventKeys.Uid, EventPlatform.All);
                    break;
                case PopupType.Online:
                    Peach.SdkMgr.LogEvent(EventKeys.cus_online_close, EventKeys.Uid, EventPlatform.All);
                    break;
            }
            PlayCloseAnimation();
        }

        private void OpenRewardPage(Fruit.Server.RedPacketSourceType sourceType)
        {
            // progress stays 0 here; type is set to InLevel or OnLineAward.
            RedpacketType redpacketType = new RedpacketType();
            redpacketType.type = sourceType;
            Peach.OpenPageAsyncForget(Consts.page_red_packet_info_path, redpacketType);
        }

        private void PlayCloseAnimation()
        {
            ui.DOScale(Vector3.one * 0.66f, 0.2f).OnComplete(() =>
            {
                Close();
            });
        }
    }

    /// <summary>
    /// Argument for the red packet page: a source type (Wheel by default) and a progress value (0
    /// by default).
    /// </summary>
    public class RedpacketType
    {
        public float progress;
        public Fruit.Server.RedPacketSourceType type = Fruit.Server.RedPacketSourceType.Wheel;
    }
}
