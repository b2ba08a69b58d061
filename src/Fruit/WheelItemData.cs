/*
 * Holds one wheel slot's reward type, amount and two pick weights: one for free spins and one for
 * ad spins. GetRandomEntry adds these weights up in order, so each set should sum to about 1.
 */
using System;
using UnityEngine;

namespace Fruit
{
    /// <summary>
    /// 转盘配置
    /// </summary>
    public class WheelItemData
    {
        private string _type;
        private float _amount;
        private float _freeProbability;
        private float _rvProbability;

        public string Type
        {
            get => _type;
            set => _type = value;
        }

        public float Amount
        {
            get => _amount;
            set => _amount = value;
        }
        //自由领参数
        public float FreeProbability
        {
            get => _freeProbability;
            set => _freeProbability = value;
        }
        //广告领参数
        public float RvProbability
        {
            get => _rvProbability;
            set => _rvProbability = value;
        }

        /// <summary>
        /// rvProbability defaults to 0. Such an entry adds nothing to the ad-spin sum, so it can be
        /// picked on an ad spin only as the last-entry fallback.
        /// </summary>
        public WheelItemData(string type, float amount, float probability,float rvProbability = 0)
        {
            _type = type;
            _amount = amount;
            _freeProbability = probability;
            _rvProbability =rvProbability;
        }

        public WheelItemData()
        {
        }
    }
}
