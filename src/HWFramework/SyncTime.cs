/*
 * Server clock: keeps the last synced server time (a RecordTime) and counts on from it in game
 * time (the game never scales time). Before any sync it starts from the device clock.
 */
using System;
using Fruit.Server;
using UnityEngine;

namespace HWFramework
{
    public class SyncTime
    {
        RecordTime _record;

        public SyncTime()
        {
            Sync(DateTime.Now.DateTimeToUnixTimeStamp());
        }

        // Without an answer the clock keeps counting from the last sync.
        public void SyncServerTime(ServerTimeResponse response)
        {
            if (response != null) Sync(response.current_time);
        }

        void Sync(int timeStamp)
        {
            _record = new RecordTime
            {
                syncLocalTime = Time.time,
                syncTime = Utility.UnixTimeStampToDateTime(timeStamp),
                timeStamp = timeStamp
            };
        }

        float Elapsed => Mathf.Max(0f, Time.time - _record.syncLocalTime);

        public long NowStamp => _record.timeStamp + (long)Elapsed;

        public DateTime Now => _record.syncTime.AddSeconds(Elapsed);

        public DateTime Today => Now.Date;

        public DateTime Tomorrow => Today.AddDays(1);
    }
}
