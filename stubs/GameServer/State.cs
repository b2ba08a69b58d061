// Stands in for the game server's storage: users and the base config it hands out, optionally kept in a JSON file.
using System.Collections.Generic;

namespace GameServer
{
    public class State
    {
        public int NextUid = 100001;
        public List<User> Users = new List<User>();
    }

    public class User
    {
        public int Uid;
        public string DeviceId, Token;
        public int Level = 1;
        public double Progress;            // red-packet progress added in total; each whole 1.0 fills the next list row
        public int SignInDays;
        public string SignInDate;          // yyyy-MM-dd of the last sign-in
        public string WxSign, OpenId, NickName, Avatar; // OpenId set once bound to WeChat
        public List<Withdrawal> Withdrawals = new List<Withdrawal>();
        public string RvDate;
        public int RvCount;                // rewarded videos reported on RvDate
        public bool InfoSent;              // first_login is 1 until the first /api/info answer
    }

    public class Withdrawal
    {
        public int SkuId;
        public string Amount, Date;
    }

    // Field names as the client's Fruit.Server.BaseConfig.
    public class BaseConfig
    {
        public int guide_show_duration = 3;
        public int initial_step_count = 30;
        public int draw_step_count = 20;         // as the supply popup says (领取20步)
        public int recover_duration = 60;
        public int start_recover_step_count = 30;
        public float bomb_appear_rate = 0.2f;
        public int auto_eliminate_open_level = 3;
        public int auto_eliminate_duration = 60;
        public int rv_reward_bomb_count = 5;     // as the bomb popup says (领取5个炸弹)
        public int close_button_show_duration = 2;
        public int free_level_count = 3;
        public int free_level_red_packet_progress = 10;
    }
}
