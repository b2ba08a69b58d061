/*
 * Serializable request body reporting a rewarded video result by an integer type code.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class RvResultRequest
    {
        /// <summary>
        /// 类型（目前只有宝箱）
        /// </summary>
        public int type;
    }
}
