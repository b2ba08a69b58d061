/*
 * Forwards analytics calls by name to a native Java object through AndroidJavaObject.Call.
 * Arguments pass through unchanged, except the progress state, which is sent as its integer value.
 */
using UnityEngine;

namespace Bramero.Sdk {
public class EventTrackerAndroidManager : IEventTracker {
    /// <summary>
    /// Supplied by the creator. If it is null, every method below throws.
    /// </summary>
    private AndroidJavaObject sdkManager;
    public EventTrackerAndroidManager(AndroidJavaObject sdkManager) {
        this.sdkManager = sdkManager;
    }


    public bool IsEventTrackerReady() {
        return sdkManager.Call<bool>("isEventTrackerReady");
    }

    public void LogAppsFlyerEvent(string eventName, string jsonKeyValuePaires) {
        sdkManager.Call("logAppsFlyerEvent", eventName, jsonKeyValuePaires);
    }

    public void LogFireBaseEvent(string eventName, string jsonKeyValuePaires = "") {
        sdkManager.Call("logFireBaseEvent", eventName, jsonKeyValuePaires);
    }

    public void LogGameAnalyticEvent(string eventName, double value = 0.0) {
        sdkManager.Call("logGameAnalyticEvent", eventName, value);
    }

    public void LogGameAnalyticGameProgress(ProgressState state, string world, string stage = "", string level = "",
        int score = 0) {
        sdkManager.Call("logGameAnalyticGameProgress", (int) state, world, stage, level, score);
    }

    public void SetGameAnalyticCustomDimension(int i, string dimension) {
        // Calls the native method logGameAnalyticCustomDimension with the index i first and the
        // dimension text second.
        sdkManager.Call("logGameAnalyticCustomDimension", i, dimension);
    }
}
}
