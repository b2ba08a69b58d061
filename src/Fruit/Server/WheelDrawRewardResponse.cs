/*
 * Serializable reward claim result: coin and accelerator counts plus reward type code and amount.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class WheelDrawRewardResponse
    {
        public int coin;
        public int accelerator_count;
        public int reward_type;
        public int reward;
    }
}
