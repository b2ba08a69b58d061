/*
 * Shows the auto-play entry once the player's level reaches the configured unlock level. Every 0.1
 * s it switches the entry between a first-time effect, a ready hint and a remaining-seconds
 * countdown. OnLevelChanged sets _isUnlock and the root's visibility, OnUpdate reads ItemData to
 * choose the sub-view, and clicking the entry clears the first-time flag. The timer started in
 * Awake is disposed in OnDestroy.
 */
using Fruit.Data;
using FennoLix;
using FennoLix.Timers;
using UnityEngine;
using UnityEngine.UI;

namespace Fruit
{
    public class AutoPlayInfoTip : MonoBehaviour
    {
        public GameObject RootGo;
        public GameObject TipsGo;
        public GameObject RemainTimeGo;
        public TMPro.TMP_Text TxtRemainTime;
        public GameObject FirstTipsEffect;
        public Button BtnEntry;

        private bool _isUnlock;
        private TimerInfo _timer;

        void Awake()
        {
            BtnEntry.onClick.AddListener(OnClickEntry);
            // Passing true sets the starting state without raising the first-time flag, so a
            // player who loads in already at the unlock level is not shown it.
            OnLevelChanged(true);
            Peach.RegisterEvent(Consts.event_level_changed, x => OnLevelChanged(), this);
            // The view is polled because the countdown value changes without any event here.
            _timer = Peach.Interval(0.1f, OnUpdate);
        }

        void OnDestroy()
        {
            _timer.Dispose();
        }

        private void OnLevelChanged(bool isInit = false)
        {
            var playerDataManager = PlayerDataManager.Instance;
            var level = playerDataManager.UserInfo.level;
            var unlockLevel = playerDataManager.BaseConfig.auto_eliminate_open_level;
            _isUnlock = level >= unlockLevel;
            // Only an exact match counts. With unlock level 5, a change from 4 to 5 raises the
            // flag, but a later change to 6 does not.
            if (level == unlockLevel && !isInit)
            {
                ItemData.FirstAutoClearTips.Value = true;
            }
            RootGo.SetActive(_isUnlock);
        }

        private void OnUpdate(int count)
        {
            if(!_isUnlock) return;
            //第一次出现提示
            if (ItemData.FirstAutoClearTips.Value)
            {
                FirstTipsEffect.SetActive(true);
                TipsGo.SetActive(false);
                RemainTimeGo.SetActive(false);
            }
            //能出现提示
            else
            {
                FirstTipsEffect.SetActive(false);
                var remainTime = ItemData.AutoPlayRemainTime;
                // A value of 12 shows "12秒"; zero or less shows the ready hint instead.
                if (remainTime > 0)
                {
                    TipsGo.SetActive(false);
                    RemainTimeGo.SetActive(true);
                    TxtRemainTime.text = $"{remainTime}秒";
                }
                else
                {
                    TipsGo.SetActive(true);
                    RemainTimeGo.SetActive(false);
                }
            }
        }

        private void OnClickEntry()
        {
            ItemData.FirstAutoClearTips.Value = false;
        }
    }
}
