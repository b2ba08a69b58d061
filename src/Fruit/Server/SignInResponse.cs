/*
 * Serializable sign-in result: days signed so far and an integer can_sign_in flag.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class SignInResponse
    {
        public int already_sign_in_day;
        public int can_sign_in;
    }
}
