/*
 * Serializable game configuration response whose single base_config object carries tuning values
 * for steps, step recovery, bombs, auto-eliminate, ads and free levels.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class FruitConfigResponse
    {
        public BaseConfig base_config;
    }

    [Serializable]
    public class BaseConfig
    {
        public int guide_show_duration;
        public int initial_step_count;
        public int draw_step_count;
        public int recover_duration;
        public int start_recover_step_count;
        /// <summary>
        /// The only float in this config, so a fractional rate survives deserialization where the
        /// other settings are whole numbers.
        /// </summary>
        public float bomb_appear_rate;
        public int auto_eliminate_open_level;
        public int auto_eliminate_duration;
        public int rv_reward_bomb_count;
        public int close_button_show_duration;
        public int free_level_count;
        public int free_level_red_packet_progress;
    }
}
