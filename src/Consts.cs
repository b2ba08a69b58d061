/// <summary>
/// Holds shared game constants: the rewarded-video limits that RewardVideoData reads (a cap of 100
/// a day and a 5-second gap), resource paths for scenes, pages, characters and audio, character
/// movement and animation values, and the string names used to raise and listen for game events.
/// Each event name equals its constant's name, so a sender and a listener meet only when both use
/// the same constant. The character prefab path ends with a slash so that a character name can be
/// appended to it.
/// </summary>
public static class Consts
{
    public const int max_rv_count = 100;
    public const int rv_interval = 5;//播放广告间隔
    
    //场景
    public const string MAIN_SCENE = "Main/Main";
    public const string MAIN_ATLAS_PATH = "Main/Atlas/Atlas";

    public const string PAGE_SIGN_IN_PATH = "SignIn/Prefabs/UISignIn";
    public const string page_red_packet_info_path = "PopUp/Prefabs/UIPopup3";
    public const string page_privacy = "Loading/Prefab/UIPrivacyPopup";
    
    //角色
    public const string character_prefab_path = "Characters/Prefabs/";
    public const int max_character_count = 14;

    //积分(Bmob)
    public const int max_bmob_count = 99;
    //任务处理
    public const int max_task_element_count = 2;

    //角色移动速度
    public const float character_walk_speed = 0.5f;
    //角色移动延时
    public const float character_walk_delay = 1f;

    //角色基础动画名称
    public const string character_animation_idle = "idle";
    
    //事件
    //初始化任务
    public const string event_task_init = "event_task_init";
    //更新任务
    public const string event_task_update = "event_task_update";
    //是否发送红包
    public const string event_update_red_packet_progress = "event_update_red_packet_progress";
    //更新计数器
    public const string event_step_update = "event_step_update";
    //积分(Bmob)
    public const string event_bmob_count_changed = "event_bmob_count_changed";
    
    public const string event_fruit_clear = "event_fruit_clear";
    
    public const string event_start_level = "event_start_level";
    public const string event_pass_level = "event_pass_level";
    public const string event_level_changed = "event_level_changed";
    public const string event_step_nextTime = "event_step_nextTime";
    public const string event_redpacket_update = "event_redpacket_update";

    //音效
    public const string music_bgm = "Audio/BGM";
    public const string sound_click = "Audio/Click";
    public const string sound_connect = "Audio/Connect";
    public const string sound_remove = "Audio/Remove";
    public const string sound_bomb = "Audio/Bomb";
    public const string sound_warning = "Audio/Warning";
    public const string sound_victory = "Audio/Victory";
    public const string sound_getmoney = "Audio/GetMoney";
    
    //事件
    public const string event_show_connected_count = "event_show_connected_count";
    public const string privacy_local_key = "privacy_local_key";
}
