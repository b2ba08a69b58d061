/*
 * Pairs a synced server time and timestamp with the local time reading taken at sync.
 */
using System;

namespace Fruit.Server
{
    public struct RecordTime
    {
        public float syncLocalTime;
        public DateTime syncTime;
        public int timeStamp;
    }
}
