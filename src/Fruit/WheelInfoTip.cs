/*
 * On Awake, compares the wheel data's lastDay with the server's Today.Day. If they differ, it
 * passes the day to WheelData.Init and shows the info tip. If they match, the tip is hidden.
 */
using FennoLix;
using UnityEngine;
using Fruit.Server;
using Fruit.Data;

namespace Fruit
{
    public class WheelInfoTip : MonoBehaviour
    {
        public GameObject InfoTipGo;

        private void Awake()
        {
            var wheelData = Peach.LoadData<WheelData>();
            if (wheelData.lastDay != ServerManager.ServerTime.Today.Day)
            {
                wheelData.Init(ServerManager.ServerTime.Today.Day);
                InfoTipGo.SetActive(true);
            }
            else
            {
                InfoTipGo.SetActive(false);
            }
        }
    }
}
