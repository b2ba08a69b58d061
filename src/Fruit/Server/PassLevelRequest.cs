/*
 * Serializable request body reporting a passed level by its integer level number.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class PassLevelRequest
    {
        public int level;
    }
}
