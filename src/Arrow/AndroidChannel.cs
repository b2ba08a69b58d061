/*
 * Provides a two-way bridge between Unity and Android in which every message is one JSON string.
 * Outgoing calls go through CallAndroid, which passes the string to onUnityCall on a Java channel
 * object that is fetched once and cached in a static field. Incoming calls only start after
 * connectionAndroidChannel has registered a ChannelAdapter proxy through setChannel. Java then
 * invokes the proxy's call method, which forwards to AndroidCall and then to the subclass's
 * OnReceiveAndroidCall.
 */
using System;
using UnityEngine;

namespace Arrow
{
    /// <summary>
    /// Unity与Android进行数据交互的通道, 通过 JSON 协议
    /// 
    /// </summary>
    public abstract class AndroidChannel : MonoBehaviour, ChannelListener
    {
        /// <summary>
        /// Static, so one Java channel object is shared by every AndroidChannel instance; it stays
        /// null until the first successful lookup on Android.
        /// </summary>
        private static AndroidJavaObject mAndroidChannel;
        private ChannelAdapter channelAdapter;

        public abstract void OnReceiveAndroidCall(String json);

        public void connectionAndroidChannel()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // A second call returns early, so the proxy is registered at most once per
                // component.
                if (channelAdapter != null)
                {
                    return;
                }
                AndroidJavaObject androidChannel = getAndroidChannel();
                if (ReferenceEquals(androidChannel, null))
                {
                    return;
                }
                channelAdapter = new ChannelAdapter(this);
                androidChannel.Call("setChannel", channelAdapter);
            }
        }

        public string CallAndroid(string json)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaObject androidChannel = getAndroidChannel();
                if (!ReferenceEquals(androidChannel, null))
                {
                    // A synchronous call; the Java return value becomes the string returned here.
                    return androidChannel.Call<string>("onUnityCall", json);
                }
            }
            // Null means no call was made, either because the platform is not Android or because
            // no channel object was obtained.
            return null;
        }

        public void AndroidCall(string json)
        {
            OnReceiveAndroidCall(json);
        }

        class ChannelAdapter : AndroidJavaProxy
        {
            private ChannelListener listener;

            /// <summary>
            /// The string names the Java interface this proxy implements, so Java calls to its call
            /// method are routed to this object.
            /// </summary>
            public ChannelAdapter(ChannelListener listener) : base("com.arrow.helper.channel.ChannelListener")
            {
                this.listener = listener;
            }

            /// <summary>
            /// 接收到Android的消息回调
            /// </summary>
            /// <param name="json"></param>
            public void call(string json)
            {
                // Exceptions from message handling are logged here so they do not propagate back
                // into the Java caller.
                try
                {
                    listener.AndroidCall(json);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static AndroidJavaObject getAndroidChannel()
        {
            // The lookup is retried on each call until it returns a non-null object; the using
            // blocks dispose only the temporary class and activity references, not the cached
            // channel.
            if (mAndroidChannel == null && Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaClass javaHelper = new AndroidJavaClass("com.arrow.helper.channel.UnityChannelHelper"))
                        {
                            mAndroidChannel = javaHelper.CallStatic<AndroidJavaObject>("getInstance", jo);
                        }
                    }
                }
            }
            return mAndroidChannel;
        }
    }
}
