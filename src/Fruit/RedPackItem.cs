/*
 * Renders one cash-reward row from a server item and opens the payout page when the player
 * withdraws. UpdateItem must run before Withdrawal, because it stores the amount text and sku id
 * that Withdrawal passes on; until then id stays -1. UpdateItem also sets the countdown seconds,
 * which Update redraws every frame and lowers once per elapsed second.
 */
using DG.Tweening;
using Fruit.Server;
using Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using FennoLix;

namespace Fruit
{
    public class RedPackItem : MonoBehaviour
    {
        private int id = -1;
        public TextMeshProUGUI lockState;
        public Image progress;
        public TextMeshProUGUI tip;
        public TextMeshProUGUI buttonState;
        public TextMeshProUGUI price;
        public Button buttonGet;
        public Image mark;
        public TextMeshProUGUI textProgress;
        public Image mask;

        public TextMeshProUGUI countDownText;
        string money;

        int countDownTime = 0;
        private float counter;

        void Awake()
        {
            buttonGet.AddButtonClick(Withdrawal, this, 0.25f);
        }

        private void Update()
        {
            // Formats whole seconds as hours:minutes:seconds with no zero padding, so 3725 shows
            // as 1:2:5.
            countDownText.text = (countDownTime / 3600) + ":" + (countDownTime / 60 % 60) + ":" + (countDownTime % 60);

            counter += Time.deltaTime;
            if (counter > 1)
            {
                countDownTime = Mathf.Max(0, countDownTime - 1);
                // Subtracting instead of zeroing carries the leftover fraction into the next
                // second, so uneven frame times do not slow the clock.
                counter -= 1;
            }
        }

        public void UpdateItem(RedPacketItem redPacketItem)
        {
            // Covers the row with the mask while the player's level is below the reward's unlock
            // level.
            if (PlayerDataManager.Instance.UserInfo.level < redPacketItem.unlock_level)
            {
                mask.SetActive(true);
            } else
            {
                mask.SetActive(false);
            }
            lockState.text = redPacketItem.title;
            progress.fillAmount = redPacketItem.current_progress;
            // Hides the button and mark first so each status case turns on only what it needs;
            // status 3 leaves the button hidden and shows the mark.
            buttonGet.SetActive(false);
            mark.SetActive(false);
            switch (redPacketItem.status)
            {
                case 0:
                    buttonState.text = "未解锁";
                    buttonGet.SetActive(true);
                    buttonGet.interactable = false;
                    tip.text = "需要先解锁，才能开启红包功能";
                    break;
                case 1:
                    buttonState.text = "未完成";
                    buttonGet.SetActive(true);
                    buttonGet.interactable = false;
                    tip.text = "看广告可快速增长红包进度";
                    break;
                case 2:
                    buttonState.text = "可提现";
                    buttonGet.SetActive(true);
                    buttonGet.interactable = true;
                    tip.text = "每日只可体现两次，每日0点重置";
                    break;
                case 3:
                    buttonState.text = "已提现";
                    mark.SetActive(true);
                    tip.text = "该红包已经领取，请领取其他红包";
                    break;
            }
            price.text = redPacketItem.amount_text + "元";
            money = redPacketItem.amount_text;
            // Progress arrives as a 0 to 1 fraction: 0.45 fills the bar to 0.45 and reads 45%.
            textProgress.text = redPacketItem.current_progress * 100 + "%";
            id = redPacketItem.sku_id;
            countDownTime = redPacketItem.withdraw_count_down;
            // A nonzero countdown overrides the status set above, disabling the button and showing
            // the timer.
            if (countDownTime == 0)
            {
                countDownText.SetActive(false);
            } else
            {
                buttonState.text = "明日再来";
                countDownText.SetActive(true);
                buttonGet.SetActive(true);
                buttonGet.interactable = false;
                tip.text = "每日只可体现两次，每日0点重置";
            }
        }

        public void Withdrawal()
        {
            var obj = new WithfrawalData();
            obj.money = money;
            obj.id = id;

            // Passes the stored amount and id to the payout page.
            Peach.OpenPageAsyncForget("StageRedPack/Prefabs/UIMoney", new object[] { obj });
            Peach.SdkMgr.LogEvent(EventKeys.cus_exchange_button, EventKeys.Uid, FennoLix.SdkBridge.EventPlatform.All);
        }
    }
}
