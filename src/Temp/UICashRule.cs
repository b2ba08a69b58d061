/*
 * A popup page that pops its panel in with a scale tween, shows a bottom native ad and registers
 * with the popup manager while it is open. Closing removes the ad and unregisters, and the shrink
 * tween finishes before Close runs.
 */
using DG.Tweening;
using Fruit;
using ObreNo.AdsManager;
using FennoLix;
using FennoLix.Page;
using Singleton;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Temp
{
    public class UICashRule : PageBase
    {
        public Button buttonClose;
        public Transform ui;
        protected override void OnPageAwake()
        {
            buttonClose.AddButtonClick(ClosePage, this, 0.25f);
        }
        protected override void OnPageCreate(Arguments args)
        {
            // The panel starts at one third scale, overshoots to 1.1 with OutBack over 0.5 s, then
            // snaps to exactly 1 on completion.
            ui.SetScale(Vector3.one * 0.33f);
            ui.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                ui.localScale = Vector3.one;
            });
            AdsManager.Instance.ShowNativeAd(EventKeys.ad_nativebottom);
            PopupManager.Instance.AddPopup();
        }
        protected override void OnPageClose()
        {
            AdsManager.Instance.RemoveAD(true);
            PopupManager.Instance.DeletePopup();
        }

        void ClosePage()
        {
            // Close is deferred to the end of the tween, so the shrink to 0.66 plays first.
            ui.DOScale(Vector3.one * 0.66f, 0.5f).OnComplete(() =>
            {
                Close();
            });
        }
    }
}
