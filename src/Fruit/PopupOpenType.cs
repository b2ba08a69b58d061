/*
 * Carries the popup to open and an optional reward value, which is -1 when unset.
 */
namespace Fruit
{
	public class PopupOpenType
	{
		public PopupType popup;
		public int rewardValue = -1;
	}
}
