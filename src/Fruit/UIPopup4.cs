/*
 * Shows the level-complete popup and offers a red-packet reward, free up to a configured level and
 * behind a rewarded ad after that. The thresholds come from the task config: the FreeLevel entry's
 * reward is compared against level minus one, and the JinTai entry's reward is the free packet's
 * progress. Reward opens the red packet page with a PassLevel RedpacketType. Both buttons then go
 * through ClosePage, which grants 5 steps and starts the next level only when no packet page was
 * opened.
 */
using DG.Tweening;
using Fruit.Data;
using HWFramework;
using FennoLix;
using FennoLix.Page;
using FennoLix.SdkBridge;
using Singleton;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Fruit
{
    //通关弹
    public class UIPopup4 : PageBase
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

        private Game.Cfg.Task task;

        private float timer;
        private float _freeLevel;
        private float _freeRed;


        /// <summary>
        /// Set when a red packet page was opened; ClosePage then leaves the step bonus to that
        /// page.
        /// </summary>
        private bool _watchRV = false;

        protected override void OnPageAwake()
        {
            buttonAD.AddButtonClick(Reward, this);
            buttonClose.AddButtonClick(ClosePage, this);
            task = Peach.GetCfg<Game.Cfg.Task>();
            _freeLevel = task.GetEntryByKey((int)TaskType.FreeLevel).Reward;
            _freeRed = task.GetEntryByKey((int)TaskType.JinTai).Reward;
        }

        protected override void OnPageCreate(Arguments args)
        {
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
            MonoSingleton<Game.Fruits.GameMessage>.Instance.IsClick = false;
            timer = 0;
            buttonClose.SetActive(false);

            ui.SetScale(Vector3.one * 0.33f);
            ui.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetEase(Ease.OutBack).OnComplete(() => {
                ui.localScale = Vector3.one;
            });
            ObreNo.AdsManager.AdsManager.Instance.ShowNativeAd(EventKeys.ad_nativebottom);
            PopupManager.Instance.AddPopup();

            _watchRV = false;
            // UpdatePage runs on each enable, so the victory sound plays each time.
            UpdatePage();
        }

        private void Update()
        {
            timer += Time.deltaTime;
            if (!buttonClose.GetActive() && timer > PlayerDataManager.Instance.BaseConfig.close_button_show_duration)
            {
                buttonClose.SetActive(true);
            }
        }

        private void UpdatePage()
        {
            // With _freeLevel 3, player level 4 gives 3 and hides the ad icon, while level 5 gives
            // 4 and shows it.
            AD.SetActive(PlayerDataManager.Instance.UserInfo.level - 1 > _freeLevel);
            Peach.PlaySound(Consts.sound_victory);
        }

        public async void Reward()
        {
            RedpacketType type = new RedpacketType();
            ObreNo.AdsManager.AdsManager.Instance.RemoveAD();
            // Same threshold as UpdatePage, so the icon matches whether an ad is shown.
            if (PlayerDataManager.Instance.UserInfo.level - 1 <= _freeLevel)
            {
                type.type = Fruit.Server.RedPacketSourceType.PassLevel;
                type.progress = _freeRed;
                Peach.OpenPageAsyncForget(Consts.page_red_packet_info_path, type);
                _watchRV = true;
            }
            else
            {
                if(await ObreNo.AdsManager.AdsManager.Instance.ShowAd("ad_common", EventKeys.ad_pass))
                {
                    type.type = Fruit.Server.RedPacketSourceType.PassLevel;
                    // progress stays 0 here, unlike the free branch.
                    Peach.OpenPageAsyncForget(Consts.page_red_packet_info_path, type);
                    _watchRV = true;
                }
            }
            // Runs even when the ad fails; _watchRV is then false, so the player goes through the
            // step bonus path.
            ClosePage();
        }

        public async void ShowCloseButton()
        {
            buttonClose.SetActive(false);
            await Delay(PlayerDataManager.Instance.BaseConfig.close_button_show_duration);
            buttonClose.SetActive(true);
        }

        private void ClosePage()
        {
            ObreNo.AdsManager.AdsManager.Instance.RemoveAD();
            //广告全退
            Peach.SdkMgr.LogEvent(EventKeys.cus_pass_close, EventKeys.Uid, EventPlatform.All);
            // When no packet was opened, the player gets the interstitial, 5 steps and the
            // start-level event here.
            if (!_watchRV)
            {
                ObreNo.AdsManager.AdsManager.Instance.ShowInstansClose();
                StepData.Step.Value += 5;
                Peach.PublishEvent(Consts.event_start_level);
            }
            PlayCloseAnimation();
        }

        private void PlayCloseAnimation()
        {
            ui.DOScale(Vector3.one * 0.66f, 0.2f).OnComplete(() =>
            {
                Close();
            });
        }
    }
}
