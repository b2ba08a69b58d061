/*
 * What the two wheel pages share: turning the wheel to a stop angle and giving a prize.
 */
using System.Threading;
using DG.Tweening;
using FennoLix;
using Fruit.Server;
using UniRx.Async;
using UnityEngine;

namespace Fruit.UI
{
    public static class WheelSpin
    {
        const int Rounds = 5;
        const float Duration = 4f;

        // Turns the wheel clockwise some rounds to stop with its z angle at stopAngle (so the
        // sector around stopAngle, counted clockwise from the top, ends under the pointer).
        // False when cancelled before it stops.
        public static async UniTask<bool> Turn(Transform wheel, float stopAngle, CancellationToken token)
        {
            float from = wheel.localEulerAngles.z % 360f;
            float to = stopAngle - 360f * Rounds;
            bool done = false;
            var tween = DOTween.To((float t) =>
            {
                float eased = 1f - (1f - t) * (1f - t) * (1f - t);
                wheel.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(from, to, eased));
            }, 0f, 1f, Duration).OnComplete(() => done = true);
            using (token.Register(() => tween.Kill()))
            {
                await UniTask.WaitUntil(() => done || token.IsCancellationRequested);
            }
            if (!done) return false;
            wheel.localEulerAngles = new Vector3(0, 0, stopAngle);
            return true;
        }

        // Opens the prize's popup as UIWheelNew.GetReward does, for a page that knows the amount.
        public static void GiveReward(string reward, float amount)
        {
            var data = new PopupOpenType { rewardValue = (int)amount };
            switch (reward)
            {
                case "少量步数":
                case "大量步数":
                case "海量步数":
                    data.popup = PopupType.SupplyStep;
                    Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup1", data);
                    break;
                case "大量炸弹":
                case "海量炸弹":
                    data.popup = PopupType.SupplyBomb;
                    Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup1", data);
                    break;
                case "少量红包":
                case "大量红包":
                case "海量红包":
                    Peach.OpenPageAsyncForget(Consts.page_red_packet_info_path, new RedpacketType { type = RedPacketSourceType.Wheel, progress = amount });
                    break;
            }
        }
    }
}
