/*
 * Withdrawal confirmation popup. OnPageCreate reads a WithfrawalData argument for the amount text
 * and for the id sent to the server, then scales the panel in from one third. The withdraw button
 * has two paths. If an account is bound, it withdraws, notifies the red-packet list and closes.
 * Otherwise it shows a toast and starts binding. Closing shrinks the panel, then releases the
 * popup count and the page.
 */
using DG.Tweening;
using Game.Fruits;
using FennoLix;
using FennoLix.Page;
using Fruit.Server;
using Singleton;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Fruit
{
    public class WithfrawalData
    {
        public string money = "0";
        /// <summary>
        /// These defaults apply to any field the caller leaves unset.
        /// </summary>
        public int id = -1;
    }
    //微信提现界面
    public class UIMoney : PageBase
    {
        public Button closeBtn;
        public Button WithdrawalBtn;
        public TextMeshProUGUI textprice;
        public Transform ui;

        private int id;
        protected override void OnPageAwake()
        {
            closeBtn.AddButtonClick(ClosePage, this);
            WithdrawalBtn.AddButtonClick(Withdrawal, this);
        }

        /// <summary>
        /// 页面创建
        /// </summary>
        protected override void OnPageCreate(Arguments args)
        {
            var data= args.Get<WithfrawalData>(0);
            SetPrice(data.money);
            id = data.id;
            ui.SetScale(Vector3.one*0.33f);
            // Overshoots to 1.1 with OutBack, then snaps to exactly 1 when the tween completes.
            ui.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                ui.localScale = Vector3.one;
            });

            PopupManager.Instance.AddPopup();
        }



        private async void Withdrawal()
        {
            if (ServerManager.IsBind)
            {
                await ServerManager.Withdraw(id);

                // 通知RedPack页面
                Peach.PublishEvent(Consts.event_redpacket_update);

                // 关闭页面
                ClosePage();
            }
            else
            {
                UIToastPopup.Show("未绑定微信");
                // After binding, the page stays open and nothing is withdrawn, so the button must
                // be pressed again.
                await ServerManager.Bind();
            }
        }

        private void SetPrice(string s)
        {
            textprice.text = s;
        }

        private void ClosePage()
        {
            // DeletePopup and Close run in the completion callback, so the page closes only after
            // the half-second shrink ends.
            ui.DOScale(Vector3.one * 0.66f, 0.5f).OnComplete(() =>
            {
                PopupManager.Instance.DeletePopup();
                Close();
            });
        }
    }
}
