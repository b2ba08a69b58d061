/*
 * Serializable user profile from the server: numeric uid, account type code, nickname, avatar
 * string, level and first_login integer.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class UserInfo
    {
        public int uid;
        /// <summary>
        /// 账户类型：0 - 未绑定账户   1 - 微信账户   10 - 游客
        /// </summary>
        public int account_type;
        public string nick_name;
        public string avatar;
        public int level;
        public int first_login;
    }
}
