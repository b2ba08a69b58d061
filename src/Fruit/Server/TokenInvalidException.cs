/*
 * Exception type with no extra data, raised to signal an invalid token.
 */
using System;

namespace Fruit.Server
{
    public class TokenInvalidException : Exception
    {
    }
}
