/*
 * Channel handler: says whether it consumes a module id, then consumes a JSONObject.
 */
using UnityEngine;

namespace Arrow {
    public interface ChannelIntent {
        bool IsConsume(int moduleName);
        void Consume(JSONObject obj);
    }
}
