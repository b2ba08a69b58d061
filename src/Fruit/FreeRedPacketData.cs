/*
 * Keeps a daily count of free red packets in a shared reactive value, and each change is written
 * back to the serialized field and saved. OnLoad has to run before Init, because Init writes
 * through the static property that OnLoad creates.
 */
using FennoLix.Data;
using UniRx;
using UnityEngine;

namespace Fruit
{
    [System.Serializable]
    public class FreeRedPacketData : DataBase
    {
        [SerializeField] public int _freeRedPacket = 2;
        [SerializeField] public int lastDay = -1;

        public override string DataPath => "FreeRedPacketData";

        public static ReactiveProperty<int> FreeRedPacket { get; private set; }
        
        public void Init(int day)
        {
            // Only the first call with a new day resets the count to 2. A repeat call with the
            // same day leaves the count as it is.
            if (lastDay != day)
            {
                lastDay = day;
                FreeRedPacket.Value = 2;
                Save();
            }
        }
        protected override void OnLoad()
        {
            base.OnLoad();
            
            FreeRedPacket = new ReactiveProperty<int>(_freeRedPacket);
            FreeRedPacket.Subscribe(x =>
            {
                _freeRedPacket = x;
                Save();
            });
        }
    }
}
