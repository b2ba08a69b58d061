/*
 * Receives calls from the Android side as a single JSON string.
 */
namespace Arrow {
    public interface ChannelListener {
        void AndroidCall(string json);
    }
}
