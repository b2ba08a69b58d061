/*
 * Event tracking contract: a readiness check, event logging to Firebase, AppsFlyer and
 * GameAnalytics with JSON key-value payloads, and GameAnalytics progress events and custom
 * dimensions.
 */
namespace Bramero.Sdk
{
    public interface IEventTracker
    {
        bool IsEventTrackerReady();
        
        void LogFireBaseEvent(string eventName, string jsonKeyValuePaires="");

        void LogAppsFlyerEvent(string eventName, string jsonKeyValuePaires);
        
        void LogGameAnalyticEvent(string eventName, double value = 0);

        void LogGameAnalyticGameProgress(ProgressState state, string world, string stage = "", string level = "", int score = 0);

        void SetGameAnalyticCustomDimension(int i, string dimension);
    }
}
