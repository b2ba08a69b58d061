// Stands in for com.unity3d.player.UnityPlayer and its activity (UnityPlayer.currentActivity), and for
// android.provider.Settings$Secure reading this device's ids through the activity's content resolver.
namespace Device
{
    public class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();
    }

    public class Activity
    {
        public override string ToString() => "com.unity3d.player.UnityPlayerActivity";
        public ContentResolver getContentResolver() => new ContentResolver();
    }

    public class ContentResolver
    {
    }

    public class SettingsSecure
    {
        public static string getString(ContentResolver resolver, string name) => Phone.Get(name);
    }
}
