/*
 * Shows a tip and plays its "tan" animation when the next free step is due within 60 of the
 * server's current stamp. The check runs again on each next-time event.
 */
using Fruit.Server;
using FennoLix;
using FennoLix.Event;
using UnityEngine;

namespace Fruit
{
    public class FreeStepInfoTip : MonoBehaviour
    {
        public GameObject InfoTipGo;
        public Animation AnimationTips;

        void Awake()
        {
            Peach.RegisterEvent(Consts.event_step_nextTime, UpdateInfo, this);
            // Null is fine here because UpdateInfo never reads its argument.
            UpdateInfo(null);
        }

        private void UpdateInfo(EventArguments arguments)
        {
            var nextTime = StepData.NextTime.Value;
            // With NowStamp at 1000, a NextTime of 1050 shows the tip and 1061 hides it.
            var isFreeStepTime = nextTime <= ServerManager.ServerTime.NowStamp + 60;
            InfoTipGo.SetActive(isFreeStepTime);
            PlayAnimation(AnimationTips, isFreeStepTime, "tan");
        }

        /// <summary>
        /// 动画播放/回收
        /// </summary>
        /// <param name="animation"></param>
        /// <param name="isPlay"></param>
        /// <param name="animationName"></param>
        private void PlayAnimation(Animation animation, bool isPlay, string animationName)
        {
            if (isPlay)
            {
                // The clip is started only when idle, so repeated events do not restart it partway
                // through.
                if (!animation.isPlaying)
                {
                    animation.Play(animationName);
                }
            }
            else
            {
                if (animation.isPlaying)
                {
                    // To stop, the clip is rewound to time 0 and sampled so the object shows its
                    // first frame, then the state is disabled.
                    var state = animation[animationName];
                    state.time = 0;
                    animation.Sample();
                    state.enabled = false;
                }
            }
        }
    }
}
