/*
 * Persists the time the sign-in page was last opened; OnLoad exposes it as a static
 * ReactiveProperty whose subscriber copies each new value into the serialized field and saves,
 * including once right away on subscribe.
 */
using FennoLix.Data;
using UniRx;
using UnityEngine;

namespace Fruit.Data
{
    [System.Serializable]
    public class SignInData : DataBase
    {
        [SerializeField] 
        private int _lastClickPageTime;

        public override string DataPath
        {
            get { return "SignInData"; }
        }

        public static ReactiveProperty<int> LastClickPageTime { get; private set; }

        protected override void OnLoad()
        {
            base.OnLoad();
            LastClickPageTime = new ReactiveProperty<int>(_lastClickPageTime);
            LastClickPageTime.Subscribe(x =>
            {
                _lastClickPageTime = x;
                Save();
            });
        }
    }
}
