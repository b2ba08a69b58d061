/*
 * Exception type carrying a public message field, separate from the inherited Message property.
 */
using System;

namespace Fruit.Server
{
    public class ForbiddenException : Exception
    {
        public string message;
    }
}
