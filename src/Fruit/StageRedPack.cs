/*
 * Red-packet list page. On awake it builds a fixed set of RedPackItem rows and subscribes to the
 * red-packet update event. Each enable and each event fetch the list from the server behind a
 * mask, then push response item i into row i. A null response shows a network-error toast and
 * closes the page. OnPageCreate and OnPageClose pair AddPopup with DeletePopup, and Update fades
 * the loading text in and out.
 */
using UnityEngine;
using FennoLix;
using FennoLix.Page;
using Singleton;
using System.Collections.Generic;
using UniRx;
using UnityEngine.UI;
using Game.Cfg;
using Game.Fruits;

using TMPro;
using FennoLix.Event;

namespace Fruit
{
    //switch界面
    public class StageRedPack : PageBase
    {

        public Button buttonClose;
        public Button buttonHelp;
        public GameObject itemPrefab;
        public Transform itemParent;
        public GameObject mask;

        public TextMeshProUGUI loadText;
        /// <summary>
        /// textAlpha is the current loading-text alpha, and offsetAlpha is its direction: +1 or -1
        /// per second.
        /// </summary>
        float textAlpha = 1;
        float offsetAlpha = 1;

        private Money _money;
        private Server.ListResponse _redPacket;


        /// <summary>
        /// UpdatePage reads response item i for each row i, so the response must carry at least
        /// this many items.
        /// </summary>
        int _itemCount = 17;
        List<RedPackItem> _itemList = new List<RedPackItem>();
        List<MoneyEntry> _moneyEntryList = new List<MoneyEntry>();

        protected override void OnPageAwake()
        {

            buttonClose.AddButtonClick(Close, this);
            buttonHelp.AddButtonClick(OpenHelp, this);

            CreateItem();
            Peach.RegisterEvent(Consts.event_redpacket_update, LoadData, this);
        }

        /// <summary>
        /// 页面创建
        /// </summary>
        protected override void OnPageCreate(Arguments args)
        {
            PopupManager.Instance.AddPopup();
        }


        protected override void OnPageClose()
        {
            PopupManager.Instance.DeletePopup();
        }

        void OnEnable()
        {
            GameMessage.Instance.IsClick = false;//是否拦截点击
            LoadData();
        }

        private void Update()
        {
            // Ping-pong fade: alpha moves one unit per second and turns only after crossing 1 or
            // 0. For example, it goes from 1 to just below 0 in about a second, briefly
            // overshooting the range before reversing.
            textAlpha += offsetAlpha * Time.deltaTime;
            if (textAlpha > 1)
            {
                offsetAlpha = -1;
            }
            else if (textAlpha < 0)
            {
                offsetAlpha = 1;
            }

            loadText.alpha = textAlpha;
        }



        public void OpenHelp()
        {
            Peach.OpenPageAsyncForget("StageRedPack/Prefabs/UICashRule");
        }

        private void UpdatePage()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {

                _itemList[i].UpdateItem(_redPacket.items[i]);
            }
        }

        private void CreateItem()
        {
            GameObject obj;
            for (int i = 0; i < _itemCount; i++)
            {
                // Rows are placed 100 units apart going down under itemParent, so row 5 starts at
                // y = -500.
                obj = Instantiate(itemPrefab, new Vector3(0, -100 * i, 1), Quaternion.identity, itemParent);

                _itemList.Add(obj.GetComponent<RedPackItem>());
            }
        }

        async void LoadData()
        {
            // The mask covers the list while the request is pending. In the failure branch it
            // stays on, since the page is closed there.
            mask.SetActive(true);
            _redPacket = await Server.ServerManager.GetList();

            if (_redPacket == null)
            {
                UIToastPopup.Show("网络错误");
                Close();
                return;
            }

            mask.SetActive(false);
            UpdatePage();
        }

        /// <summary>
        /// Event-handler overload with the same body. It handles the red-packet update event that
        /// UIMoney publishes after a withdrawal.
        /// </summary>
        private async void LoadData(EventArguments arguments)
        {
            mask.SetActive(true);
            _redPacket = await Server.ServerManager.GetList();

            if (_redPacket == null)
            {
                UIToastPopup.Show("网络错误");
                Close();
                return;
            }

            mask.SetActive(false);
            UpdatePage();
        }
    }
}
