/*
 * Receives ad lifecycle callbacks from the native Android layer and turns each one into a
 * CallBackSession on AdsHelper.callbackQueue. Nothing is sent to the game here: each handler only
 * records the event and its ad unit, and the queue is drained elsewhere in arrival order.
 */
using Bramero.Sdk;
using UnityEngine;

namespace Bramero.Sdk
{
    public class AndroidAdListener : AndroidJavaProxy
    {
        /// <summary>
        /// The string names the Java interface this proxy implements. Native calls are matched to
        /// the methods below by name, so those names must stay exactly as they are.
        /// </summary>
        public AndroidAdListener() : base("com.mars.sdk.AdListener")
        {
        }

        /// <summary>
        /// No session is queued here, so the game gets no event when initialisation succeeds.
        /// </summary>
        public void initSuccessful()
        { 
        }

        public void ready(string adType, string adPlacement)
        {
            lock (AdsHelper.callbackQueue) AdsHelper.callbackQueue.Enqueue(new CallBackSession(AdAction.ready,adType,adPlacement));
        }

        public void shown(string adType, string adPlacement)
        {
            lock (AdsHelper.callbackQueue) AdsHelper.callbackQueue.Enqueue(new CallBackSession(AdAction.shown,adType,adPlacement));
        }

        public void opened(string adType, string adPlacement)
        {
            lock (AdsHelper.callbackQueue) AdsHelper.callbackQueue.Enqueue(new CallBackSession(AdAction.opened,adType,adPlacement));
        }

        public void clicked(string adType, string adPlacement)
        {
            lock (AdsHelper.callbackQueue) AdsHelper.callbackQueue.Enqueue(new CallBackSession(AdAction.clicked,adType,adPlacement));
        }

        public void closed(string adType, string adPlacement)
        {
            lock (AdsHelper.callbackQueue) AdsHelper.callbackQueue.Enqueue(new CallBackSession(AdAction.closed,adType,adPlacement));
        }

        public void error(string adType, string adPlacement, int errorCode, string errorMessage)
        {
            lock (AdsHelper.callbackQueue) AdsHelper.callbackQueue.Enqueue(new CallBackSession(AdAction.error,adType,adPlacement,errorCode,errorMessage));
        }

        public void rewarded(string adType, string adPlacement)
        {
            lock (AdsHelper.callbackQueue) AdsHelper.callbackQueue.Enqueue(new CallBackSession(AdAction.rewarded, adType, adPlacement));
        }

        public void playended(string adType, string adPlacement)
        {
            lock (AdsHelper.callbackQueue) AdsHelper.callbackQueue.Enqueue(new CallBackSession(AdAction.playended,adType,adPlacement));
        }
    }
}
