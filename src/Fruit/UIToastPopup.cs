/*
 * Short-lived message popup. Show opens the prefab with the message, and OnPageCreate sets the
 * text and runs a rise-and-fade tween. Show closes the page after 1500 ms, which matches the
 * length of the tween sequence.
 */
using UniRx.Async;
using DG.Tweening;
using FennoLix;
using FennoLix.Page;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fruit
{
    /// <summary>
    /// toast弹窗
    /// </summary>
    public class UIToastPopup : PageBase
    {
        private const string PREFAB_PATH = "Common/Prefabs/UIToastPopup";
        private const float tween_duration = 0.5f;
        private const float page_close_delay = 1.0f;
        
        public GameObject TipsRoot;
        public TMP_Text TxtMessage;

        private Graphic _targetGraphic;

        protected override void OnPageAwake()
        {
            base.OnPageAwake();
            // The Graphic on TipsRoot is the element that gets moved and faded.
            _targetGraphic = TipsRoot.GetComponent<Graphic>();
        }

        protected override void OnPageCreate(FennoLix.Arguments arg)
        {
            base.OnPageCreate(arg);
            // Argument 0 is the message string that Show passes in.
            TxtMessage.text = arg.Get<string>(0);
            PlayTween(_targetGraphic, tween_duration);
        }

        private void PlayTween(Graphic graphic, float time)
        {
            var _graphicRect = graphic.rectTransform;
            
            //之间上移
            var _tweenMove1 =  _graphicRect.DOLocalMoveY(_graphicRect.localPosition.y + 30, time);

            //缓慢继续上移
            var _tweenMove2 = _graphicRect.DOLocalMoveY(_graphicRect.localPosition.y + 60, time);

            // Alpha is forced to 0 before the fade-in, so the toast always starts out invisible.
            var _color = graphic.color;
            _color.a = 0;
            graphic.color = _color;

            //显示
            var _tweenShow = graphic.DOColor(new Color(_color.r, _color.g, _color.b, 1), time);

            //隐藏
            var _tweenHide = graphic.DOColor(new Color(_color.r, _color.g, _color.b, 0), time);

            // With a time of 0.5: from 0 to 0.5 s it rises 30 and fades in, from 0.5 to 1.0 s it
            // holds, and from 1.0 to 1.5 s it rises to +60 and fades out. Both move targets come
            // from the starting y, so the second move adds another 30.
            var sequence = DOTween.Sequence();
            sequence.Append(_tweenMove1);
            sequence.Join(_tweenShow);
            sequence.AppendInterval(time);
            sequence.Append(_tweenMove2);
            sequence.Join(_tweenHide);
        }
        
        public static async void Show(string message)
        {
            // A null or empty message opens no popup.
            if (string.IsNullOrEmpty(message)) return;
            var popup = await Peach.OpenPageAsync<UIToastPopup>(PREFAB_PATH, message);
            await UniTask.Delay(1500);
            popup.Close();
        }
    }
}
