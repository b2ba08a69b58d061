/*
 * Singleton that holds the player's server data. InitUserInfo stores the user, red-packet and
 * sign-in objects from the login response. InitConfig stores the game config, loads the local data
 * sets and starts the task manager. IsInitFinished depends only on BaseConfig, so it becomes true
 * in InitConfig whether or not InitUserInfo has run. The update methods change the stored objects
 * in place and publish events that the info tips listen for.
 */
using System;
using Fruit.Data;
using Fruit.Server;
using FennoLix;
using Singleton;

namespace Fruit
{
    /// <summary>
    /// 用户数据管理类
    /// </summary>
    public class PlayerDataManager : CSharpSingleton<PlayerDataManager>
    {
        /// <summary>
        /// 用户信息
        /// </summary>
        public UserInfo UserInfo { get; private set; }
        
        /// <summary>
        /// 红包信息
        /// </summary>
        public RedPacketInfo RedPacketInfo { get; private set; }
        
        /// <summary>
        /// 签到信息
        /// </summary>
        public SignInInfo SignInInfo { get; private set; }
        
        /// <summary>
        /// 游戏配置信息
        /// </summary>
        public BaseConfig BaseConfig { get; private set; }
        
        /// <summary>
        /// 初始化是否完成
        /// </summary>
        public bool IsInitFinished => BaseConfig != null;

        /// <summary>
        /// 初始化UserInfo
        /// </summary>
        /// <param name="infoResponse"></param>
        public void InitUserInfo(InfoResponse infoResponse)
        {
            // References are stored, so the in-place updates below change these same objects.
            UserInfo = infoResponse.user_info;
            RedPacketInfo = infoResponse.red_packet_info;
            SignInInfo = infoResponse.sign_in_info;
        }

        /// <summary>
        /// 初始化游戏配置
        /// </summary>
        /// <param name="config"></param>
        public void InitConfig(FruitConfigResponse config)
        {
            // Set first, so IsInitFinished already reads true while the data loads below run.
            BaseConfig = config.base_config;
            
            Peach.LoadData<SignInData>();
            Peach.LoadData<StepData>();
            Peach.LoadData<ItemData>();
            Peach.LoadData<RewardVideoData>();
            
            //Task数据
            TaskManager.Instance.Init();
        }

        /// <summary>
        /// 本地设置用户当前等级
        /// </summary>
        /// <param name="level"></param>
        public void UpdateLevel(int level)
        {
            // Requires InitUserInfo to have run, since UserInfo is null before it. The event lets
            // listeners such as the auto-play tip check their unlock level again.
            UserInfo.level = level;
            Peach.PublishEvent(Consts.event_level_changed);
        }

        /// <summary>
        /// 本地更新用户签到信息
        /// </summary>
        /// <param name="signInResponse"></param>
        public void UpdateSignInInfo(SignInResponse signInResponse)
        {
            // Changes the existing SignInInfo object; the overload below replaces the reference
            // instead.
            SignInInfo.already_sign_in_day = signInResponse.already_sign_in_day;
            SignInInfo.can_sign_in = signInResponse.can_sign_in;
        }
        
        public void UpdateSignInInfo(SignInInfo signInInfo)
        {
            SignInInfo = signInInfo;
        }

        public async void AddRedPacketProgress(RedPacketSourceType sourceType, float redPackValue)
        {
            // Wraps once past 1: 0.8 + 0.5 = 1.3 becomes 0.3. There is only a single subtraction,
            // so a sum of 2.5 ends at 1.5.
            var progress = RedPacketInfo.current_progress + redPackValue;
            if (progress >= 1f)
            {
                progress--;
            }
            // The local value and its event change before the server call, so the UI does not wait
            // on the network. Because the method is async void, callers can neither await nor
            // catch the server call.
            UpdateRedPacketProgress(progress);
            await ServerManager.StartAddRedPacketProgress(sourceType, redPackValue);
        }

        private void UpdateRedPacketProgress(float currentProgress)
        {
            // The old value is captured before it is overwritten, so listeners receive both
            // values.
            var arguments = new RedPacketProgressUpdateArgs
            {
                oldValue = RedPacketInfo.current_progress
            };
            RedPacketInfo.current_progress = currentProgress;
            Peach.PublishEvent(Consts.event_update_red_packet_progress, arguments);
        }
    }
}
