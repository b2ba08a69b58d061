/*
 * Switches between a hint and the bomb count, and refreshes on each bomb-count event; a count of 0
 * shows the hint, and any other value shows the number.
 */
using Fruit.Data;
using FennoLix;
using UnityEngine;

namespace Fruit
{
    public class BmobInfoTip : MonoBehaviour
    {
        public GameObject RootGo;
        public GameObject TipsGo;
        public GameObject BmobCountGo;
        public TMPro.TMP_Text TxtBmobCount;

        void Awake()
        {
            // Runs before subscribing so the view is correct before the first event arrives.
            UpdateState();
            Peach.RegisterEvent(Consts.event_bmob_count_changed, args => UpdateState(), this);
        }
        
        private void UpdateState()
        {
            var bombCount = ItemData.BombCount.Value;
            if (bombCount == 0)
            {
                TipsGo.SetActive(true);
                BmobCountGo.SetActive(false);
            }
            else
            {
                TipsGo.SetActive(false);
                BmobCountGo.SetActive(true);
                TxtBmobCount.text = bombCount.ToString();
            }
        }
    }
}
