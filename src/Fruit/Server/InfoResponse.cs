/*
 * Serializable response that bundles the user profile, red-packet progress and sign-in state, each
 * as a nested serializable object.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class InfoResponse
    {
        public UserInfo user_info;
        public RedPacketInfo red_packet_info;
        public SignInInfo sign_in_info;
    }

    [Serializable]
    public class RedPacketInfo
    {
        public float current_progress;
    }

    [Serializable]
    public class SignInInfo
    {
        public int already_sign_in_day;
        public int can_sign_in;
        /// <summary>
        /// True only when can_sign_in is exactly 1; 0, 2 or any other value all read as not
        /// signable.
        /// </summary>
        public bool CanSignIn => can_sign_in == 1;
    }
}
