/*
 * Serializable spin result: remaining free spin count plus the reward id, type code and amount.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class WheelSpinResponse
    {
        public int free_spin_count;
        public int reward_id;
        public int reward_type;
        public int reward;
    }
}
