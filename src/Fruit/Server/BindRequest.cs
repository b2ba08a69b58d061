/*
 * Serializable request body carrying the auth_code string for an account bind call.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class BindRequest
    {
        public string auth_code;
    }
}
