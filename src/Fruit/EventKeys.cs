/*
 * Constant analytics event names: cus_ keys for custom events, ad_ keys for ad placements. It also
 * holds small serializable argument objects. Uid builds a fresh event id on each read from the
 * player's uid and the current server timestamp.
 */
using System;
using Fruit.Server;
using UnityEngine;

namespace Fruit
{
    public static class EventKeys
    {
         //真等级事件(等级+real）
        public const string cus_level = "cus_level_";
        
        //换装面板使用
        public const string cus_exchange_open = "cus_exchange_open";

        //色子每步
        public const string cus_steps = "cus_steps";

        //转盘领奖成功
        public const string cus_turntablereward = "cus_turntablereward";

        //签到领奖成功
        public const string cus_sign = "cus_sign";

        //签到打开
        public const string cus_sign_open = "cus_sign_open";

        //签到关闭
        public const string cus_sign_close = "cus_sign_close";

        //自动使用广告成功
        public const string cus_auto = "cus_auto";

        //炸弹完成使用广告
        public const string cus_bomb = "cus_bomb";

        //在线领取广告完成
        public const string cus_online = "cus_online";

        //加载进度条到达100%
        public const string cus_loading_success = "cus_loading_success";

        //签到广告
        public const string ad_sign = "ad_sign";

        //自动使用
        public const string ad_auto = "ad_auto";

        //水果掉下
        public const string ad_drop = "ad_drop";

        //actions-bonus  在线奖励广告
        public const string ad_online = "ad_online";

        //步数得骰子
        public const string ad_steps_x2 = "ad_steps_x2";

        //步数得骰子 2个骰子的那个广告
        public const string ad_steps = "ad_steps";

        //转盘广告
        public const string ad_turntablereward = "ad_turntablereward";

        //炸弹广告
        public const string ad_bomb = "ad_bomb";

        //原生横幅广告
        public const string ad_nativebottom = "ad_nativebottom";

        //广告关闭
        public const string ad_close = "ad_close";

        //通关奖励广告
        public const string ad_pass = "ad_pass";

        //兑换弹窗按钮
        public const string cus_exchange_button = "cus_exchange_button";
        
        //炸弹关闭
        public const string cus_bomb_close = "cus_bomb_close";
        
        //在线领取关闭
        public const string cus_online_close = "cus_online_close";
        
        //停骰子领取关闭
        public const string cus_drop_close = "cus_drop_close";
        
        //通关关闭 
        public const string cus_pass_close = "cus_pass_close";
        
        //不足8步关闭 
        public const string cus_notsteps_close = "cus_notsteps_close";
        
        //转盘关闭 
        public const string cus_turntablereward_close = "cus_turntablereward_close";

        //事件UID
        public static UidArgs Uid
        {
            get
            {
                // Each read overwrites the one shared instance. For example, uid "u1" and stamp
                // 12345 give "u1_12345". A reference kept from an earlier read changes when Uid is
                // read again.
                _uid.Uid = Singleton.CSharpSingleton<PlayerDataManager>.Instance.UserInfo.uid + "_" + ServerManager.ServerTime.NowStamp;
                return _uid;
            }
        }

        /// <summary>
        /// One instance is shared by every caller. It starts with an empty Uid and is filled on the
        /// first read of Uid.
        /// </summary>
        private static UidArgs _uid = new UidArgs(string.Empty);
    }

    /// <summary>
    /// [Serializable] with a public field lets Unity's serializers write the Uid value as an event
    /// argument.
    /// </summary>
    [Serializable]
    public class UidArgs
    {
        public string Uid;

        public UidArgs(string uid)
        {
            Uid = uid;
        }
    }

    /// <summary>
    /// Argument object for reward-video events.
    /// </summary>
    [Serializable]
    public class RewardVideoArgs
    {
        /// <summary>
        /// The field name becomes the key when this object is serialized, so renaming it changes
        /// the payload.
        /// </summary>
        public string af_adrev_ad_type;

        public RewardVideoArgs(string id)
        {
            af_adrev_ad_type = id;
        }
    }
}
