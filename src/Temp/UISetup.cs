/*
 * A settings popup page that finds its three buttons by path under UI when it awakes. Two buttons
 * open the agreement and privacy pages externally, and one starts an animated close. On each
 * creation the page clears GameMessage.Instance.IsClick, plays a quick pop-in, registers with the
 * popup manager and shows the bottom native ad; OnPageClose removes the ad and unregisters.
 */
using DG.Tweening;
using Fruit;
using Game.Fruits;
using ObreNo.AdsManager;
using FennoLix;
using FennoLix.Page;
using Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Temp
{
    public class UISetup : PageBase
    {
        public Transform ui;
        Button buttonAgreement, buttonPrivacy, buttonClose;
        protected override void OnPageAwake()
        {
            // The lookups use child paths, so renaming or moving ButtonAgreement, ButtonPrivacy or
            // ButtonClose under UI makes Find return null and the GetComponent call throw.
            buttonAgreement = transform.Find("UI/ButtonAgreement").GetComponent<Button>();
            buttonPrivacy = transform.Find("UI/ButtonPrivacy").GetComponent<Button>();
            buttonClose = transform.Find("UI/ButtonClose").GetComponent<Button>();
            buttonAgreement.onClick.AddListener(OnAgreementClick);
            buttonPrivacy.onClick.AddListener(OnPrivacyClick);
            buttonClose.onClick.AddListener(ClosePage);
        }
        protected override void OnPageCreate(Arguments args)
        {
            // Cleared as soon as the page is created, before the entrance tween starts.
            GameMessage.Instance.IsClick = false;
            ui.SetScale(Vector3.one * 0.33f);
            // The same pop from 0.33 through 1.1 to 1 as the cash-rule page, but over 0.2 s.
            ui.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                ui.localScale = Vector3.one;
            });
            PopupManager.Instance.AddPopup();
            AdsManager.Instance.ShowNativeAd(EventKeys.ad_nativebottom);
        }
        protected override void OnPageClose()
        {
            AdsManager.Instance.RemoveAD(true);
            PopupManager.Instance.DeletePopup();
        }
        public void OnDisAgreeClick()
        {
        }
        public void OnAgreementClick()
        {
            // Hands the link to the platform through Application.OpenURL; nothing on the page
            // itself changes.
            Application.OpenURL("https://legal.example/prod/static/user-agreement.html");
        }

        public void OnPrivacyClick()
        {
            Application.OpenURL("https://legal.example/prod/static/privacy-policy.html");
        }

        void ClosePage()
        {
            // Close waits for the 0.2 s shrink to 0.66 scale to finish.
            ui.DOScale(Vector3.one * 0.66f, 0.2f).OnComplete(() =>
            {
                Close();
            });
        }
    }
}
