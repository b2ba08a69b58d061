/*
 * Shows a reward popup of one of three kinds (step supply, free steps or bomb supply) and grants
 * steps or bombs, either directly or after a rewarded ad. OnPageCreate stores the PopupOpenType
 * values and starts the async atlas load. Only when that load finishes does UpdatePage set the
 * sprites, the texts and the needRV flag that GetADReward branches on. Rewards are written into
 * the shared StepData and ItemData values. Both buttons end in PlayCloseAnimation, which logs a
 * close event and calls Close after a shrink tween; OnPageClose then removes the native ad and
 * balances the AddPopup made in OnEnable.
 */
using DG.Tweening;
using Fruit.Data;
using HWFramework;
using FennoLix;
using FennoLix.Page;
using FennoLix.SdkBridge;
using Singleton;
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Fruit
{
    //提示弹窗
    public class UIPopup : PageBase
    {
        public Image titleImage;
        public TextMeshProUGUI rewardText;
        public TextMeshProUGUI ADText;
        public TextMeshProUGUI closeText;
        public Image rewardImage;
        public Image titleBG;
        public Button buttonAD;
        public Button buttonClose;
        public Image ADIcon;
        public Transform ui;

        private PopupType pageType;

        private StepData stepData;

        private float timer;
        /// <summary>
        /// Reward amount passed in by the opener. -1 means none was given, so step and bomb rewards
        /// fall back to BaseConfig amounts and an ad is required.
        /// </summary>
        private int rewardValue;

        private const string _supplyStep = "hpd_z1";
        private const string _freeStep = "hpd_z2";
        private const string _supplyBomb = "hpd_z3";

        private const string _sz = "icon_sz";
        private const string _zd = "icon_zd";
        private SpriteAtlas _atlas;

        /// <summary>
        /// Result of the last rewarded ad; ClosePage reads it to decide whether to show the
        /// interstitial.
        /// </summary>
        private bool watchRV;

        /// <summary>
        /// True when the AD button must show a rewarded ad before granting. UpdatePage recomputes
        /// it, so until the atlas finishes loading it keeps its earlier value.
        /// </summary>
        private bool needRV = true;

        protected override void OnPageAwake()
        {
            // Both handlers are bound once per instance; the page kind is read from pageType at
            // click time.
            buttonAD.AddButtonClick(GetADReward, this);
            buttonClose.AddButtonClick(GetReward, this);
        }

        protected override void OnPageCreate(Arguments args)
        {
            PopupOpenType type = args.Get<PopupOpenType>(0);
            rewardValue = type.rewardValue;
            pageType = type.popup;
            LoadSprite();
        }

        protected override void OnPageClose()
        {
            ObreNo.AdsManager.AdsManager.Instance.RemoveAD();
            PopupManager.Instance.DeletePopup();
        }

        private void OnEnable()
        {
            MonoSingleton<Game.Fruits.GameMessage>.Instance.IsClick = false;
            // StepData is reloaded on every enable and initialised with the server's current day
            // of month.
            stepData = Peach.LoadData<StepData>();
            stepData.Init(Fruit.Server.ServerManager.ServerTime.Today.Day);
            timer = 0;
            // The close button stays hidden until Update sees timer exceed
            // close_button_show_duration.
            buttonClose.SetActive(false);
            ObreNo.AdsManager.AdsManager.Instance.ShowNativeAd(EventKeys.ad_nativebottom);

            // Pop-in: the panel starts at 0.33 scale, tweens to 1.1 with OutBack over 0.2, then
            // snaps to exactly 1.
            ui.SetScale(Vector3.one * 0.33f);
            ui.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetEase(Ease.OutBack).OnComplete(() => {
                ui.localScale = Vector3.one;
            });
            // Paired with DeletePopup in OnPageClose.
            PopupManager.Instance.AddPopup();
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
        /// The popupType argument is not read; the switch uses the pageType field set in
        /// OnPageCreate.
        /// </summary>
        private void UpdatePage(PopupType popupType)
        {
            // Any supplied reward value skips the ad. For example, rewardValue 50 on SupplyStep
            // gives needRV false and a 50-step label. With -1, SupplyStep still skips the ad while
            // StepData.First is true.
            needRV = true;
            if (rewardValue != -1)
            {
                needRV = false;
            }
            switch (pageType)
            {
                case PopupType.SupplyStep:
                    titleImage.sprite = _atlas.GetSprite(_supplyStep);
                    rewardImage.sprite = _atlas.GetSprite(_sz);
                    if (rewardValue != -1)
                    {
                        rewardText.text = $"领取{rewardValue}步";
                    }
                    else
                    {
                        rewardText.text = "领取20步";
                    }
                    closeText.text = "关闭页面";
                    if (StepData.First.Value || rewardValue != -1)
                    {
                        needRV = false;
                    }
                    break;
                case PopupType.FreeStep:
                    titleImage.sprite = _atlas.GetSprite(_freeStep);
                    rewardImage.sprite = _atlas.GetSprite(_sz);
                    // The two FreeStep labels match FreeStep(bool): the AD button grants 60 and
                    // the close button grants 30.
                    rewardText.text = "领取60步";
                    closeText.text = "领取30步";
                    break;
                case PopupType.SupplyBomb:
                    titleImage.sprite = _atlas.GetSprite(_supplyBomb);
                    rewardImage.sprite = _atlas.GetSprite(_zd);
                    if (rewardValue != -1)
                    {
                        needRV = false;
                        rewardText.text = $"领取{rewardValue}个炸弹";
                    }
                    else
                    {
                        rewardText.text = "领取5个炸弹";
                    }
                    closeText.text = "关闭页面";
                    break;
            }
            // The ad icon mirrors needRV.
            ADIcon.SetActive(needRV);
        }

        private async void LoadSprite()
        {
            _atlas = new SpriteAtlas();
            // Awaited load; UpdatePage runs when it completes, so the sprites and texts stay unset
            // until then.
            _atlas = await Peach.LoadAsync<SpriteAtlas>("PopUp/Atlas/Atlas");
            Debug.Log("加载图片完成");
            UpdatePage(pageType);
        }

        private async void GetADReward()
        {
            // With needRV set, the reward is granted only if ShowAd returns true; the popup then
            // closes either way.
            if (needRV)
            {
                watchRV = false;
                switch (pageType)
                {
                    case PopupType.FreeStep:
                        watchRV = await ObreNo.AdsManager.AdsManager.Instance.ShowAd("ad_common", EventKeys.ad_steps_x2);
                        if (watchRV)
                        {
                            FreeStep(true);
                        }
                        break;
                    case PopupType.SupplyStep:
                        watchRV = await ObreNo.AdsManager.AdsManager.Instance.ShowAd("ad_common", EventKeys.ad_steps);
                        if (watchRV)
                        {
                            SupplyStep();
                        }
                        break;
                    case PopupType.SupplyBomb:
                        watchRV = await ObreNo.AdsManager.AdsManager.Instance.ShowAd("ad_common", EventKeys.ad_bomb);
                        if (watchRV)
                        {
                            SupplyBomb();
                        }
                        break;
                }
            }
            else
            {
                switch (pageType)
                {
                    case PopupType.FreeStep:
                        FreeStep(false);
                        break;
                    case PopupType.SupplyStep:
                        // The first free SupplyStep clears StepData.First, so the next SupplyStep
                        // popup that has no supplied value requires an ad.
                        if (StepData.First.Value)
                        {
                            StepData.First.Value = false;
                        }
                        SupplyStep();
                        break;
                    case PopupType.SupplyBomb:
                        SupplyBomb();
                        break;
                }
            }
            PlayCloseAnimation();
        }

        private void GetReward()
        {
            // Closing a FreeStep popup still grants the smaller free reward. needRV is cleared
            // first, so ClosePage's check then depends only on rewardValue.
            if (pageType == PopupType.FreeStep)
            {
                needRV = false;
                FreeStep(false);
            }
            ClosePage();
        }

        /// <summary>
        /// Consumes one free claim. Trace: FreeTime 2 sets NextTime to NowStamp + 1800 and drops to
        /// 1; FreeTime 1 sets NextTime to tomorrow's timestamp and drops to 0; at 0 or below the
        /// method returns before granting anything.
        /// </summary>
        private async void FreeStep(bool rv)
        {
            if(StepData.FreeTime.Value <= 0)
            {
                return;
            }
            // Awaited before ServerTime is read below.
            await Fruit.Server.ServerManager.Initialize();
            if (StepData.FreeTime.Value == 2)
            {
                StepData.NextTime.Value = Fruit.Server.ServerManager.ServerTime.NowStamp + 1800;
            }
            else if (StepData.FreeTime.Value == 1)
            {
                StepData.NextTime.Value = Fruit.Server.ServerManager.ServerTime.Tomorrow.DateTimeToUnixTimeStamp();
            }
            StepData.FreeTime.Value -= 1;
            // Published after NextTime and FreeTime have been updated.
            Peach.PublishEvent(Consts.event_step_nextTime);
            if (rv)
            {
                StepData.Step.Value += 60;
            }
            else
            {
                StepData.Step.Value += 30;
            }
        }

        private void SupplyStep()
        {
            // With -1 the configured draw_step_count is added; otherwise the value from the opener
            // is added.
            if (rewardValue == -1)
            {
                StepData.Step.Value += PlayerDataManager.Instance.BaseConfig.draw_step_count;
            }
            else
            {
                StepData.Step.Value += rewardValue;
            }
        }

        /// <summary>
        /// Both branches clamp at Consts.max_bmob_count. With a cap of 10, 8 bombs plus 5 gives 13,
        /// so the count is set to 10 and a toast is shown instead of adding.
        /// </summary>
        private void SupplyBomb()
        {
            if (rewardValue == -1)
            {
                if(ItemData.BombCount.Value + PlayerDataManager.Instance.BaseConfig.rv_reward_bomb_count > Consts.max_bmob_count)
                {
                    ItemData.BombCount.Value = Consts.max_bmob_count;
                    UIToastPopup.Show("当前炸弹数值已超过上限");
                }
                else
                {
                    ItemData.BombCount.Value += PlayerDataManager.Instance.BaseConfig.rv_reward_bomb_count;
                }
            }
            else
            {
                if(ItemData.BombCount.Value + rewardValue > Consts.max_bmob_count)
                {
                    ItemData.BombCount.Value = Consts.max_bmob_count;
                    UIToastPopup.Show("当前炸弹数值已超过上限");
                }
                else
                {
                    ItemData.BombCount.Value += rewardValue;
                }
            }
        }

        /// <summary>
        /// Alternative to the Update timer: hides the close button, then shows it again after the
        /// configured duration.
        /// </summary>
        public async void ShowCloseButton()
        {
            buttonClose.SetActive(false);
            await Delay(PlayerDataManager.Instance.BaseConfig.close_button_show_duration);
            buttonClose.SetActive(true);
        }

        private void ClosePage()
        {
            //广告退出弹
            if (rewardValue == -1 || (needRV && !watchRV))
            {
                // The interstitial runs when no reward value was supplied, or when an ad was
                // required but did not complete. A supplied value with needRV false skips it.
                ObreNo.AdsManager.AdsManager.Instance.ShowInstansClose();
            }
            PlayCloseAnimation();
        }

        private void PlayCloseAnimation()
        {
            // SupplyStep and FreeStep both log cus_notsteps_close; SupplyBomb logs cus_bomb_close.
            switch (pageType)
            {
                case PopupType.FreeStep:
                    Peach.SdkMgr.LogEvent(EventKeys.cus_notsteps_close, EventKeys.Uid, EventPlatform.All);
                    break;
                case PopupType.SupplyStep:
                    Peach.SdkMgr.LogEvent(EventKeys.cus_notsteps_close, EventKeys.Uid, EventPlatform.All);
                    break;
                case PopupType.SupplyBomb:
                    Peach.SdkMgr.LogEvent(EventKeys.cus_bomb_close, EventKeys.Uid, EventPlatform.All);
                    break;
            }
            // Shrinks to 0.66 over 0.2 before Close, so OnPageClose runs only after the tween.
            ui.DOScale(Vector3.one * 0.66f, 0.2f).OnComplete(() =>
            {
                Close();
            });
        }
    }
}
