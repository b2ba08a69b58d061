/*
 * Serializable request body carrying two device identifier strings, arrow_id and android_id.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class UserInfoRequest
    {
        public string arrow_id;
        public string android_id;
    }
}
