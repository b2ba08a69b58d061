/*
 * Shortcuts on components: show/hide their object, read its active state, scale, and guarded button clicks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace FennoLix
{
    public static class ComponentExtensions
    {
        public static void SetActive(this Component component, bool active)
        {
            component.gameObject.SetActive(active);
        }

        public static bool GetActive(this Component component)
        {
            return component.gameObject.activeSelf;
        }

        public static void SetScale(this Component component, Vector3 scale)
        {
            component.transform.localScale = scale;
        }

        // Runs the action on click while the owner lives, at most once per `interval` seconds.
        public static void AddButtonClick(this Button button, Action action, Object owner, float interval = 0f)
        {
            float last = float.MinValue;
            button.onClick.AddListener(() =>
            {
                if ((object)owner != null && owner == null) return;
                if (Time.unscaledTime - last < interval) return;
                last = Time.unscaledTime;
                action();
            });
        }
    }
}
