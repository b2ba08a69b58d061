/*
 * The game's start, kept across scenes: makes a fresh framework (pages, UI camera, configs), the
 * Arrow SDK object and the SDK bridges behind Peach.SdkMgr, and the ads manager; opens the loading
 * page, with the privacy popup over it until the player has agreed; opens the main page once the
 * main scene has loaded.
 */
using Arrow;
using FennoLix;
using FennoLix.Page;
using ObreNo.AdsManager;
using Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fruit.Server
{
    public class GameManager : MonoBehaviour
    {
        private const string LoadingPage = "Loading/Prefab/UILoading";
        private const string MainPage = "Main/Prefab/UIMain";

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Singletons.ResetAll();
            Peach.Init();

            // ArrowSDK connects to Android on Awake; the bridges need it awake.
            new GameObject("ArrowSDK").AddComponent<ArrowSDK>();
            _ = PageManager.Instance;
            Peach.SdkMgr.SetBridges(new SDKBridge.ArrowAdsSDKBridge(), new SDKBridge.ArrowEventSDKBridge());
            _ = AdsManager.Instance;

            SceneManager.sceneLoaded += OnSceneLoaded;
            Peach.OpenPageAsyncForget(LoadingPage);
            if (!PlayerPrefs.HasKey(Consts.privacy_local_key))
            {
                Peach.OpenPageAsyncForget(Consts.page_privacy);
            }
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != Consts.MAIN_SCENE.Substring(Consts.MAIN_SCENE.LastIndexOf('/') + 1)) return;
            Peach.FindPage(LoadingPage)?.Close();
            Peach.OpenPageAsyncForget(MainPage);
        }
    }
}
