// Stands in for com.unity3d.player.UnityPlayer and its activity (UnityPlayer.currentActivity).
namespace Device
{
    public class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class Activity
    {
        public override string ToString() => "com.unity3d.player.UnityPlayerActivity";
    }
}
