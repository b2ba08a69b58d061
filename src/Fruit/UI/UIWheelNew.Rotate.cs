/*
 * UIWheelNew's spin: the same as UIWheel's, with its own weighted pick, sectors and rewards.
 */
using System.Threading;
using Fruit.Data;
using UniRx.Async;
using Random = UnityEngine.Random;

namespace Fruit.UI
{
    public partial class UIWheelNew
    {
        private async UniTask RotateWheel()
        {
            // The prize is chosen first; the stop angle is then drawn at random between its
            // sector's min and max, so the wheel comes to rest on a prize that was already
            // decided.
            var entry = GetRandomEntry(_watchRV);
            var area = SelectArea(entry);
            playBtn.interactable = false;
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            // A spin cancelled by OnDisable or by a newer spin returns here, before the ticket is
            // spent or any prize is given.
            if (!await WheelSpin.Turn(Wheel.transform, Random.Range(area.min, area.max), _cts.Token)) return;
            WheelData.WheelTicketCount.Value--;
            GetReward(entry.Type);
            UpdatePage();
        }

        void OnDisable()
        {
            _cts?.Cancel();
        }
    }
}
