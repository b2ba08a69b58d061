/*
 * Consent popup. Agreeing closes it and writes a value to PlayerPrefs under
 * Consts.privacy_local_key. Declining only shows a toast, and two buttons open the user agreement
 * and privacy policy pages in the system browser.
 */
using FennoLix;
using FennoLix.Page;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fruit
{
    public class UIPrivacyPopup : PageBase
    {
        public Button agreeButton;
        public Button disagreeButton;
        public Button termButton;
        public Button privacyButton;

        private void Awake()
        {
            agreeButton.AddButtonClick(OnAgreeClick, this);
            disagreeButton.AddButtonClick(OnDisAgreeClick, this);
            termButton.AddButtonClick(OnTermClick, this);
            privacyButton.AddButtonClick(OnPrivacyClick, this);
        }

        public void OnDisAgreeClick()
        {
            // The popup stays open; only the agree button closes it.
            UIToastPopup.Show("您需要同意授权，才能继续使用本APP");
        }

        public void OnAgreeClick()
        {
            Close();
            // The key is written only when the player agrees, after the page has been told to
            // close.
            PlayerPrefs.SetString(Consts.privacy_local_key, "privacy_local_key");
        }
        
        public void OnTermClick()
        {
            Application.OpenURL("https://app-legal.example/prod/static/user-agreement.html");
        }
        
        public void OnPrivacyClick()
        {
            Application.OpenURL("https://app-legal.example/prod/static/privacy-policy.html");
        }
    }
}
