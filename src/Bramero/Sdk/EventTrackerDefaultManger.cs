/*
 * Provides an analytics implementation that does nothing: IsEventTrackerReady always returns false
 * and every logging call ignores its arguments. Callers can therefore log unconditionally when no
 * native tracker exists.
 */
namespace Bramero.Sdk
{
    internal class EventTrackerDefaultManger : IEventTracker
    {
        public bool IsEventTrackerReady()
        {
            return false;
        }

        public void LogAppsFlyerEvent(string eventName, string jsonKeyValuePaires)
        {
        }

        public void LogFireBaseEvent(string eventName, string jsonKeyValuePaires = "")
        {
        }

        public void LogGameAnalyticEvent(string eventName, double value = 0)
        {
        }

        public void LogGameAnalyticGameProgress(ProgressState state, string world, string stage = "", string level = "",
            int score = 0)
        {
        }

        public void SetGameAnalyticCustomDimension(int i, string dimension)
        {
        }
    }
}
