/*
 * Counts open popups. When closing one brings the count to zero or below, it shows the interactive
 * ad and sets the game's IsClick flag back to true.
 */
using ObreNo.AdsManager;
using FennoLix;
using Game.Fruits;
using Singleton;

namespace Fruit
{
    public class PopupManager : CSharpSingleton<PopupManager>
    {
        public int PopupCount { get; set; }

        public void AddPopup()
        {
            PopupCount++;
        }

        public void DeletePopup()
        {
            PopupCount--;
            if (PopupCount <= 0)
            {
                AdsManager.Instance.ShowInteractiveAd();
                GameMessage.Instance.IsClick = true;
            }
        }
    }
}
