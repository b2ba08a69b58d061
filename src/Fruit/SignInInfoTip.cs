/*
 * Shows or hides the sign-in entry and its tip badge. A timer created in Awake with Peach.Interval
 * and 0.1 calls OnUpdate, and OnDestroy disposes it. OnUpdate hides the entry once seven days are
 * claimed. Otherwise it shows the tip and plays its "tan" animation only when sign-in is available
 * and the saved page-visit stamp falls on a different calendar day from the server clock.
 */
using Fruit.Data;
using Fruit.Server;
using Game.Cfg;
using FennoLix;
using FennoLix.Timers;
using Singleton;
using UnityEngine;

namespace Fruit
{
    public class SignInInfoTip : MonoBehaviour
    {
        public GameObject EntryGo;

        public GameObject InfoTipGo;

        public Animation AnimationTips;

        private TimerInfo _timer;

        private void Awake()
        {
            _timer = Peach.Interval(0.1f, OnUpdate);
        }

        private void OnDestroy()
        {
            _timer.Dispose();
        }

        private void OnUpdate(int count)
        {
            var signInInfo = PlayerDataManager.Instance.SignInInfo;

            // Seven matches the seven day cells UISignIn requires. At 7 or more nothing is left to
            // claim, so the entry is hidden and the tip logic is skipped.
            if (signInInfo.already_sign_in_day >= 7)
            {
                EntryGo.SetActive(false);
                return;
            }

            EntryGo.SetActive(true);
            var lastDateTime = SignInData.LastClickPageTime.Value;
            var nowDateTime = ServerManager.ServerTime.Now;
            var lastClickPage = HWFramework.Utility.UnixTimeStampToDateTime(lastDateTime);

            // Compares calendar fields, not elapsed time, so a visit at 23:59 and a check at 00:01
            // count as different days. UISignIn writes this stamp when it opens, which hides the
            // tip for the rest of that day.
            var enable = (nowDateTime.Year != lastClickPage.Year ||
                          nowDateTime.Month != lastClickPage.Month ||
                          nowDateTime.Day != lastClickPage.Day) && signInInfo.CanSignIn;

            InfoTipGo.SetActive(enable);
            PlayAnimation(AnimationTips, enable, "tan");
        }

        private void PlayAnimation(Animation animation, bool isPlay, string animationName)
        {
            // Starts the clip only when nothing is playing, so repeated timer ticks do not restart
            // it. Stopping rewinds the named state to time 0, samples that pose, then disables the
            // state, leaving the object on its first frame.
            if (isPlay)
            {
                if (!animation.isPlaying)
                {
                    animation.Play(animationName);
                }
            }
            else
            {
                if (animation.isPlaying)
                {
                    var state = animation[animationName];
                    state.time = 0f;
                    animation.Sample();
                    state.enabled = false;
                }
            }
        }
    }
}
