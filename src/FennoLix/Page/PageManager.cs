/*
 * Pages: UIRoot (kept across scenes) holds one Canvas_<layer> per E_PageLayer; an opened page is
 * parented to its layer's canvas and named for the last part of its key. UICamera is the
 * orthographic main camera; the canvases follow it like screen-space-camera canvases.
 * When a Window or Popup page closes, the page then on top below the Top layer gets OnPopupResume.
 */
using System;
using System.Collections.Generic;
using Singleton;
using UniRx.Async;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FennoLix.Page
{
    public class PageManager : MonoSingleton<PageManager>
    {
        private const float PlaneDistance = 10f;

        public Camera UICamera { get; private set; }

        private readonly Dictionary<E_PageLayer, Transform> _canvases = new Dictionary<E_PageLayer, Transform>();
        private readonly List<PageBase> _pages = new List<PageBase>();
        private int _order;

        private void Awake()
        {
            gameObject.name = "UIRoot";
            DontDestroyOnLoad(gameObject);
            gameObject.AddComponent<RectTransform>();
            foreach (E_PageLayer layer in Enum.GetValues(typeof(E_PageLayer)))
            {
                var go = new GameObject("Canvas_" + layer);
                var rect = go.AddComponent<RectTransform>();
                rect.SetParent(transform, false);
                rect.sizeDelta = new Vector2(Screen.width, Screen.height);
                var canvas = go.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.sortingOrder = (int)layer * 100;
                _canvases[layer] = rect;
            }

            var camGo = new GameObject("UICamera");
            camGo.tag = "MainCamera";
            DontDestroyOnLoad(camGo);
            camGo.transform.position = new Vector3(0, 0, -PlaneDistance);
            UICamera = camGo.AddComponent<Camera>();
            UICamera.orthographic = true;
            foreach (var rect in _canvases.Values) rect.GetComponent<Canvas>().worldCamera = UICamera;
            FollowCamera();
        }

        private void LateUpdate()
        {
            FollowCamera();
        }

        // One UI pixel is one screen pixel at the camera's current size.
        private void FollowCamera()
        {
            if (UICamera == null) return;
            transform.position = UICamera.transform.position + UICamera.transform.forward * PlaneDistance;
            transform.localScale = Vector3.one * (2f * UICamera.orthographicSize / Screen.height);
        }

        public async UniTask<T> OpenPageAsync<T>(string key, object[] args) where T : PageBase
        {
            var prefab = await Peach.LoadAsync<GameObject>(key);
            if (prefab == null) return null;
            var template = prefab.GetComponent<PageBase>();
            if (template == null)
            {
                PDebug.LogError("Page has no PageBase: " + key);
                return null;
            }

            // Made inactive so that it wakes named and in place.
            bool active = prefab.activeSelf;
            prefab.SetActive(false);
            var go = Object.Instantiate(prefab, _canvases[template.Layer], false);
            prefab.SetActive(active);
            go.name = key.Substring(key.LastIndexOf('/') + 1);
            var page = go.GetComponent<PageBase>();
            page.Key = key;
            page.manager = this;
            page.order = ++_order;
            _pages.Add(page);
            go.SetActive(active);
            try
            {
                page.Create(new Arguments(args));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return page as T;
        }

        // The open page of that name or key, the latest if several.
        public PageBase FindPage(string nameOrKey)
        {
            for (int i = _pages.Count - 1; i >= 0; i--)
            {
                var page = _pages[i];
                if (page != null && (page.Key == nameOrKey || page.name == nameOrKey)) return page;
            }
            return null;
        }

        public void ClosePage(PageBase page)
        {
            if (page == null || page.IsClosed) return;
            var top = Top();
            page.IsClosed = true;
            _pages.Remove(page);
            try
            {
                page.PageClose();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Destroy(page.gameObject);

            if (page == top && (page.Layer == E_PageLayer.Window || page.Layer == E_PageLayer.Popup))
            {
                var below = Top();
                if (below != null) below.PopupResume();
            }
        }

        internal void Forget(PageBase page)
        {
            page.IsClosed = true;
            _pages.Remove(page);
        }

        // The open page shown on top, not counting the Top and Hidden layers.
        private PageBase Top()
        {
            PageBase top = null;
            foreach (var page in _pages)
            {
                if (page == null || page.Layer >= E_PageLayer.Top) continue;
                if (top == null || page.Layer > top.Layer || (page.Layer == top.Layer && page.order > top.order)) top = page;
            }
            return top;
        }
    }
}
