/*
 * Serializable response returning the red-packet progress as a float after an add.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class AddRedPacketProgressResponse
    {
        public float current_progress;
    }
}
