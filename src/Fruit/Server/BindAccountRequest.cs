/*
 * Serializable request body carrying one code string for binding an account.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class BindAccountRequest
    {
        public string code;
    }
}
