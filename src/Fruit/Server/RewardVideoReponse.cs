/*
 * Serializable response with an integer can_rv flag; CanRv is true only when it equals 1.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class RewardVideoReponse
    {
        public int can_rv;

        public bool CanRv => can_rv == 1;
    }
}
