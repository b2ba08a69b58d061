/*
 * Persists the bomb count, a first auto-clear tip flag and a free auto-play trial flag as
 * serialized private fields, exposing each through a static ReactiveProperty. OnLoad must run
 * before the static properties are used, since it builds them from the loaded fields; each
 * subscription copies changes back into its field and calls Save. AutoPlayRemainTime is never
 * saved and is reset to zero on every load.
 */
using UniRx;
using System;
using FennoLix;
using UnityEngine;
using FennoLix.Data;

namespace Fruit.Data
{
    [Serializable]
    public class ItemData : DataBase
    {
        [SerializeField] private int _bombCount;
        [SerializeField] private bool _firstAutoClearTips;
        [SerializeField] private bool _autoPlayFreeUsed;

        public override string DataPath => "ItemData";

        public static ReactiveProperty<int> BombCount { get; private set; }
        public static ReactiveProperty<bool> FirstAutoClearTips { get; private set; }
        public static int AutoPlayRemainTime { get; set; }
        
        /// <summary>
        /// 本轮自动闯关试玩(免费)机会是否已使用
        /// </summary>
        public static ReactiveProperty<bool> AutoPlayFreeUsed { get; private set; }

        protected override void OnLoad()
        {
            base.OnLoad();

            BombCount = new ReactiveProperty<int>(_bombCount);
            BombCount.Subscribe(value =>
            {
                // Only the stored field is capped at 99; the property keeps the larger value, so
                // setting 120 saves 99 while BombCount.Value stays 120 until the next load.
                _bombCount = Math.Min(value, Consts.max_bmob_count);

                Peach.PublishEvent(Consts.event_bmob_count_changed);
                Save();
            });
            
            AutoPlayRemainTime = 0;

            FirstAutoClearTips = new ReactiveProperty<bool>(_firstAutoClearTips);
            FirstAutoClearTips.Subscribe(value =>
            {
                _firstAutoClearTips = value;
                Save();
            });
            
            // 加载免试状态
            AutoPlayFreeUsed = new ReactiveProperty<bool>(_autoPlayFreeUsed);
            AutoPlayFreeUsed.Subscribe(value =>
            {
                _autoPlayFreeUsed = value;
                Save();
            });
        }
    }
}
