/*
 * Shows a tip whenever the stored red-packet progress is at least 1, and checks again on each
 * progress-update event.
 */
using Fruit.Server;
using FennoLix;
using FennoLix.Event;
using Singleton;
using UnityEngine;

namespace Fruit
{
    public class RedPacketInfoTip : MonoBehaviour
    {
        public GameObject InfoTipGo;

        void Awake()
        {
            Peach.RegisterEvent(Consts.event_update_red_packet_progress, UpdateInfo, this);
            // Null is passed because UpdateInfo ignores its argument; RedPacketInfo must already
            // be set at this point.
            UpdateInfo(null);
        }

        private void UpdateInfo(EventArguments arguments)
        {
            var redPacketOpen = PlayerDataManager.Instance.RedPacketInfo.current_progress >= 1;
            InfoTipGo.SetActive(redPacketOpen);
        }
    }
}
