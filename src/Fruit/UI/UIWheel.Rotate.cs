/*
 * UIWheel's spin: the prize drawn from the Turntable config, the wheel turned into its sector,
 * one ticket used, the prize given, the page updated.
 */
using System.Threading;
using Fruit.Data;
using UniRx.Async;
using Random = UnityEngine.Random;

namespace Fruit.UI
{
    public partial class UIWheel
    {
        private async UniTask RotateWheel()
        {
            var entry = _wheelConfig.GetRandomEntry(_watchRV);
            var area = SelectArea(entry);
            playBtn.interactable = false;
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            if (!await WheelSpin.Turn(Wheel.transform, Random.Range(area.min, area.max), _cts.Token)) return;
            WheelData.WheelTicketCount.Value--;
            WheelSpin.GiveReward(entry.Task, entry.Reward);
            UpdatePage();
        }

        void OnDisable()
        {
            _cts?.Cancel();
        }
    }
}
