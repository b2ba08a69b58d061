/*
 * Serializable request body with an integer draw_type code for claiming a wheel reward.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class WheelDrawRewardRequest
    {
        public int draw_type;
    }
}
