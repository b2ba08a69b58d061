/*
 * Serializable request adding a float amount to red-packet progress, tagged with an integer source
 * code.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class AddRedPacketProgressRequest
    {
        public float add_progress;
        /// <summary>
        /// 1 - 金果进度 2 - 自动通关 3 - 视频广告 4 - 闯关
        /// </summary>
        public int source;
    }
}
