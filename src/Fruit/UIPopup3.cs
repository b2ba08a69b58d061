/*
 * Shows a red-packet reward, animates particles toward a target in the main UI, then adds the
 * amount to the player's red-packet progress. OnPageCreate takes the RedpacketType argument.
 * Wheel, SignIn and PassLevel sources use its progress unless it is 0; any other source, or a
 * progress of 0, draws a random amount from the current level's range. Both buttons run the same
 * grant sequence, which ends by closing any object tagged UIPopup2 and then this page.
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
    //红包弹窗
    public class UIPopup3 : PageBase
    {
        public TextMeshProUGUI rewardText;
        public TextMeshProUGUI ADText;
        public TextMeshProUGUI closeText;
        public Button buttonReward;
        public Button buttonClose;
        public GameObject ParticleMove;
        public Transform ui;
        public UIParticleMove move;

        private Game.Cfg.Level level;

        private Fruit.Server.RedPacketSourceType sourceType;

        private Game.Cfg.Task task;

        private float redPackValue;

        protected override void OnPageAwake()
        {
            level = Peach.GetCfg<Game.Cfg.Level>();

            buttonReward.AddButtonClick(AddRedPacketProgress, this);
            buttonClose.AddButtonClick(AddRedPacketProgress, this);
            task = Peach.GetCfg<Game.Cfg.Task>();
            // Finds the target by a fixed hierarchy path; the particle effect flies to this rect.
            GameObject sliderPos = GameObject.Find("UIRoot/Canvas_Default/UIMain/top/withdraw/Image");
            move.TargetRect = sliderPos.GetComponent<RectTransform>();
            move.SetPos(Vector3.zero, Vector3.zero);
        }

        protected override void OnPageCreate(Arguments args)
        {
            RedpacketType data = args.Get<RedpacketType>(0);
            sourceType = data.type;
            if (sourceType == Fruit.Server.RedPacketSourceType.Wheel ||
                sourceType == Fruit.Server.RedPacketSourceType.SignIn ||
                sourceType == Fruit.Server.RedPacketSourceType.PassLevel)
            {
                // A progress of 0, as UIPopup4 sends after an ad, falls through to RandomValue.
                redPackValue = data.progress;
                SetReward(data.progress);
                if (redPackValue == 0)
                {
                    RandomValue();
                }
            }
            else
            {
                RandomValue();
            }
            ui.SetScale(Vector3.one * 0.33f);
            ui.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                ui.localScale = Vector3.one;
            });
            Peach.PlaySound(Consts.sound_getmoney);

        }

        protected override void OnPageClose()
        {
            ObreNo.AdsManager.AdsManager.Instance.RemoveAD();
            PopupManager.Instance.DeletePopup();
        }

        private void OnEnable()
        {
            MonoSingleton<Game.Fruits.GameMessage>.Instance.IsClick = false;
            ObreNo.AdsManager.AdsManager.Instance.ShowNativeAd(EventKeys.ad_nativebottom);
            PopupManager.Instance.AddPopup();
        }

        public void SetReward(float v)
        {
            // Shown as a percentage with the F format: 0.0125 gives +1.25% under a culture with
            // two default decimals.
            rewardText.text = "+" + string.Format("{0:F}", (v * 100)) + "%";
        }

        /// <summary>
        /// Both buttons stay disabled until the particle flight ends (TotalTime + 0.1), so a tap
        /// sequence runs the grant only once.
        /// </summary>
        private async void AddRedPacketProgress()
        {
            buttonReward.interactable = false;
            buttonClose.interactable = false;
            CreateEffect();
            await Delay(move.TotalTime + 0.1f);
            if(sourceType == Fruit.Server.RedPacketSourceType.PassLevel)
            {
                // A PassLevel packet also adds 5 steps and starts the level, the same bonus
                // UIPopup4 gives when it closes without opening a packet.
                StepData.Step.Value += 5;
                Peach.PublishEvent(Consts.event_start_level);
            }
            PlayerDataManager.Instance.AddRedPacketProgress(sourceType, redPackValue);
            buttonReward.interactable = true;
            buttonClose.interactable = true;
            ClosePage();
        }

        public void CreateEffect()
        {
            move.BoombToCollectCurrency(15);
        }

        private void RandomValue()
        {
            // Level config is indexed from 0, so player level 3 reads entry 2. Unity's float
            // Random.Range can return either bound.
            var levelEntry = level.GetEntryByIndex(PlayerDataManager.Instance.UserInfo.level - 1);
            float minValue = levelEntry.MinxReward;
            float maxValue = levelEntry.MaxReward;
            redPackValue = Random.Range(minValue, maxValue);
            SetReward(redPackValue);
        }

        private void ClosePage()
        {
            // Also closes the offer popup that led here, found by tag; when no such object exists,
            // only a log line is written.
            var page = GameObject.FindGameObjectWithTag("UIPopup2");
            if (page != null)
            {
                Debug.Log(page.name);
                page.GetComponent<PageBase>().Close();
            }
            else {
                Debug.Log("未找到uIPopup2");
            }
            ui.DOScale(Vector3.one * 0.66f, 0.2f).OnComplete(() => {
                Close();
            });
        }
    }
}
