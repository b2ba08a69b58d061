/*
 * Stores the step count, the daily free-claim count, the next free-claim time, the recovery
 * countdown and a first-run flag. Each one has a static reactive property whose subscriber writes
 * the value back to its field and saves. OnLoad fills in fresh data and builds these properties,
 * so Init, which resets the daily free count, depends on OnLoad having run. Every step change also
 * publishes an update event with the old value and the difference.
 */
using FennoLix.Data;
using Singleton;
using UniRx;
using UnityEngine;
using FennoLix;
using Fruit.Server;

namespace Fruit
{
    [System.Serializable]
    public class StepData : DataBase
    {
        [SerializeField] public int freeTime = 2;
        [SerializeField] public bool first = true;
        [SerializeField] public int lastDay = -1;
        [SerializeField] public long _nextTime;
        [SerializeField] private int _step = -1;
        [SerializeField] private int _autoAddStepRemainTime;

        public override string DataPath => "StepData";

        public static ReactiveProperty<bool> First { get; private set; }

        public static ReactiveProperty<int> FreeTime { get; private set; }
        
        public static ReactiveProperty<int> Step { get; private set; }

        public static ReactiveProperty<int> AutoAddStepRemainTime { get; private set; }

        public static ReactiveProperty<long> NextTime { get; private set; }

        public void Init(int day)
        {
            if (lastDay != day)
            {
                // On the very first day, when lastDay is still -1, the player gets 1 free claim.
                // Each later new day gives 2.
                if (lastDay == -1)
                {
                    FreeTime.Value = 1;
                }
                else
                {
                    FreeTime.Value = 2;
                }
                lastDay = day;
                Save();
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            // A _step of -1 marks data that has never been set up. It takes the configured
            // starting steps, sets the next free time to the server's now plus 1800 seconds, and
            // grants one free claim.
            if (_step == -1)
            {
                _step = PlayerDataManager.Instance.BaseConfig.initial_step_count;
                _nextTime = ServerManager.ServerTime.NowStamp + 1800;
                freeTime = 1;
            }

            Step = new ReactiveProperty<int>(_step);
            Step.Subscribe(value =>
            {
                StepUpdateArgs args = default(StepUpdateArgs);
                // _step still holds the old value at this point because it is overwritten only
                // afterwards. For example, going from 5 to 8 publishes oldValue 5 and changedValue
                // 3. Subscribe also runs once right away with the current value, which publishes a
                // change of 0 and saves.
                args.oldValue = _step;
                //最后一刻增加体力, 用这个过渡
                args.changedValue = value - _step;
                _step = value;
                Peach.PublishEvent(Consts.event_step_update, args);
                Save();
            });
            AutoAddStepRemainTime = new ReactiveProperty<int>(_autoAddStepRemainTime);
            AutoAddStepRemainTime.Subscribe(value =>
            {
                _autoAddStepRemainTime = value;
                Save();
            });
            NextTime = new ReactiveProperty<long>(_nextTime);
            NextTime.Subscribe(value =>
            {
                _nextTime = value;
                Save();
            });
            FreeTime = new ReactiveProperty<int>(freeTime);
            FreeTime.Subscribe(value =>
            {
                freeTime = value;
                Save();
            });
            First = new ReactiveProperty<bool>(first);
            First.Subscribe(value =>
            {
                first = value;
                Save();
            });
        }
    }
}
