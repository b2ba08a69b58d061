/*
 * Serializable response holding a single sign string returned by the server.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class SignResponse
    {
        public string sign;
    }
}
