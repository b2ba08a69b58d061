/*
 * Persists prize-wheel tickets and free spins as static ReactiveProperties that save on every
 * change. Init refills both to 10 and 3 when the day it is given differs from lastDay.
 */
using System;
using FennoLix.Data;
using UniRx;
using UnityEngine;

namespace Fruit.Data
{
    [Serializable]
    public class WheelData : DataBase
    {
        public override string DataPath
        {
            get { return "WheelData"; }
        }

        public int _wheelTicketCount = 10;
        public static ReactiveProperty<int> WheelTicketCount { get; private set; }

        public int _freeCount = 3;
        public static ReactiveProperty<int> FreeCount { get; private set; }
        
        public int lastDay = -1;

        protected override void OnLoad()
        {
            base.OnLoad();
            WheelTicketCount = new ReactiveProperty<int>(_wheelTicketCount);
            WheelTicketCount.Subscribe(x =>
            {
                _wheelTicketCount = x;
                Save();
            });
            
            FreeCount = new ReactiveProperty<int>(_freeCount);
            FreeCount.Subscribe(x =>
            {
                _freeCount = x;
                Save();
            });
        }

        /// <summary>
        /// Repeated calls with the same day do nothing; since lastDay starts at -1, the first call
        /// with any other day resets the counts.
        /// </summary>
        public void Init(int day)
        {
            if (lastDay != day)
            {
                lastDay = day;
                WheelTicketCount.Value = 10;
                FreeCount.Value = 3;
                Save();
            }
        }
    }
}
