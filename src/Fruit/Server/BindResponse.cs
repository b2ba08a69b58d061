/*
 * Serializable response returning the nickname and avatar strings after an account bind.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class BindResponse
    {
        public string nick_name;
        public string avatar;
    }
}
