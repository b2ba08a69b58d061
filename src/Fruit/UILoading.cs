/*
 * Loading page that logs in as soon as it opens but moves to the main scene only after the player
 * presses start. StartLogin records whether a login is running. LoginServer calls LoadMainScene on
 * success, on failure, or when data is already loaded. LoadMainScene proceeds only if start was
 * clicked: it shows a retry toast when player data is missing, and otherwise animates Progress to
 * 1 and loads the scene. The Progress setter controls the button, the loading bar and the
 * percentage text.
 */
using System;
using UniRx.Async;
using Fruit.Server;
using ObreNo.AdsManager;
using FennoLix;
using FennoLix.Page;
using Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CancellationToken = System.Threading.CancellationToken;
using Object=UnityEngine.Object;

namespace Fruit
{
    public class UILoading : PageBase
    {
        public Button BtnStartGame;
        public GameObject LoadingGo;
        public TMP_Text TxtLoadingTips;
        public Image SliderLoadingProgress;
        
        private bool _isClickStartGame;
        private bool _isLoggingIn;
        private float _progress;
        private float Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                // Exactly 0 is the idle state and shows the start button. Any other value hides
                // the button and shows the bar; for example, 0.35 shows "35%".
                if (_progress == 0)
                {
                    BtnStartGame.gameObject.SetActive(true);
                    LoadingGo.SetActive(false);
                }
                else
                {
                    BtnStartGame.gameObject.SetActive(false);
                    LoadingGo.SetActive(true);
                    SliderLoadingProgress.fillAmount = _progress;
                    TxtLoadingTips.text = $"正在加载...{(int)(_progress * 100)}%";
                }
            }
        }

        protected override void OnPageAwake()
        {
            base.OnPageAwake();
            BtnStartGame.onClick.AddListener(OnClickStartGame);
            
            Progress = 0;
            // Login starts before any click, so it runs while the player is still on this screen.
            StartLogin();
            // 播放背景音乐
            Peach.PlayMusic(Consts.music_bgm, true);
            
            var adMgr = AdsManager.Instance;
        }

        void OnClickStartGame()
        {
            // Blocks repeat clicks until LoadMainScene clears the flag after a failed login.
            if (_isClickStartGame) return;
            _isClickStartGame = true;
            // A login under way loads the game when it ends.
            if (!_isLoggingIn) StartLogin();
        }

        private async void StartLogin()
        {
            _isLoggingIn = true;
            await LoginServer();
            _isLoggingIn = false;
        }

        private async UniTask LoginServer()
        {
            // Data from an earlier login is reused without contacting the server again.
            if (PlayerDataManager.Instance.IsInitFinished)
            {
                LoadMainScene();
                return;
            }

            try
            {
                await ServerManager.Initialize();
                await ServerManager.LoginAsync();
                LoadMainScene();
            }
            catch
            {
                // Errors are swallowed here; LoadMainScene uses IsInitFinished to decide whether
                // to show the retry toast.
                LoadMainScene();
            }
        }

        private async void LoadMainScene()
        {
            // Without a click nothing happens yet. A later click reruns StartLogin, which takes
            // the early return in LoginServer once init has finished.
            if (_isClickStartGame)
            {
                if (!PlayerDataManager.Instance.IsInitFinished)
                {
                    UIToastPopup.Show("获取玩家信息失败，请点击重试!");
                    // Clearing the flag lets the next click start a fresh login attempt.
                    _isClickStartGame = false;
                    return;
                }
                // Adds 0.05 each frame, which takes about 20 frames to go from 0 to 1.
                while (Progress < 1)
                {
                    Progress += 0.05f;
                    await UniTask.DelayFrame(1);
                }
                await Peach.LoadSceneAsync(Consts.MAIN_SCENE);
                Peach.SdkMgr.LogEvent(EventKeys.cus_loading_success, EventKeys.Uid, FennoLix.SdkBridge.EventPlatform.All);
            }
        }
    }
}
