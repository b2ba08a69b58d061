/*
 * Holds per-app build settings edited in the inspector: product name, iOS and Android package
 * identifiers, ad and social app ids, the parts of a deep link, iOS feature switches and Android
 * build memory limits.
 */
using UnityEngine;

namespace Bramero.Sdk
{
    public class BrameroBuildConfig : ScriptableObject
    {
        [Header("产品名称(必须)")]
        public string productname;

        [Header("iOS包名(必须)")]
        public string bundleid;

        [Header("Android包名(必须)")]
        public string packageName;

        [Header("xcode teamid(可选)")]
        public string teamid;

        [Header("儿童模式(deprecated)")]
        public  bool CoppaCompliance;

        [Header("Admob应用id（必须，测试id：ca-app-pub-3940256099942544~1458002511 ）")]
        public string admob_application_id;

        [Header("Applovin Sdk Key(必须，测试key：随机生成86位大小写数字字符串，例如：https://suijimimashengcheng.51240.com/)")]
        public string applovin_sdk_key;

        [Header("Facebook应用id，依赖 产品名称 和 Xcode包名（必须）")]
        public string facebook_app_id;

        [Header("Facebook显示名称（建议填写游戏名，必须）")]
        public string facebook_display_name;

        /// <summary>
        /// The scheme and the name are the two halves of a deep link split at ://. The part before
        /// goes in CFBundleURLSchemes and the part after goes in CFBundleURLName.
        /// </summary>
        [Header("深度链接协议类型，如果深度链接为：happypaint://penetratedata,此处应填写happypaint（可选）")]
        public string CFBundleURLSchemes;

        [Header("深度链接协议名称，如果深度链接为：happypaint://penetratedata,此处应填写penetratedata（可选）")]
        public string CFBundleURLName;

        [Header("使用苹果登陆(默认为true)")] 
        public bool useAppleLogin = true;
        
        [Header("使用苹果推送服务(默认为true)")] 
        public bool usePushNotification = true;

        /// <summary>
        /// Hidden from the inspector, so it keeps its initial value of true, or whatever value the
        /// asset already stores.
        /// </summary>
        [HideInInspector]
        [Header("加速iOS工程导出，使用自定义Podfile(默认值为false)")]
        public bool useCustomPodfile = true;
        
        [Header("使用Framewok（iOS，默认为true）")]
        public bool useFrameWorks = true;
        
        /// <summary>
        /// The headers suggest lowering the defaults of 4096 and 1024 to 2048 and 512 on machines
        /// with little memory.
        /// </summary>
        [Header("Android Studio 编译内存Heap上限，默认4096，如物理内存小于8g，可修改为2048")]
        public int androidBuildJvmHeap = 4096;
        
        [Header("Android Studio 编译内存分页大小，默认1024，如物理内存太小，可修改为512")]
        public int androidMaxPermSize = 1024;
        
        [Header("使用苹果广告追踪框架请求权限")]
        public bool useiOSAppTrackingTransparency  = true;
        
    }
}
