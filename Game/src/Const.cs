/// <summary>
/// Global settings read at runtime; all are mutable statics.
/// </summary>
public class Const
{
    /// <summary>
    /// 调试模式-用于内部测试
    /// </summary>
    public static bool DebugMode = true;

    /// <summary>
    /// 热更开关-发布时记得更改该值
    /// </summary>
    /// 
    public static bool UpdateMode = false;

    /// <summary>
    /// 配置文件
    /// </summary>
    public static string ConfigFile = "Config.json";

    /// <summary>
    /// 定时器时间：秒
    /// </summary>
    public static int TimerInterval = 1;

    /// <summary>
    /// 帧频
    /// </summary>
    public static int GameFrameRate = 60;

    /// <summary>
    /// 用户ID
    /// </summary>
    public static string UserId = string.Empty;

    /// <summary>
    /// 应用程序名称
    /// </summary>
    public static string AppName = "Qx";

    /// <summary>
    /// 框架名称
    /// </summary>
    public static string AppPrefix = AppName + ('_');

    /// <summary>
    /// StreamingAssets文件夹名
    /// </summary>
    public static string AssetDirname = "StreamingAssets";

    /// <summary>
    /// 补丁下载地址
    /// </summary>
    public static string WebUrl = "http://203.0.113.33:2016/patch/qx/";

    /// <summary>
    /// Resources project path 资源项目路径  需要设置路径
    /// </summary>
    public static string ResourcesProjectPath = "E:/Qx/GIT_qx_develop/";

    /// <summary>
    /// 版本检测地址
    /// </summary>
    public static string VersionUpdateUrl = "file://F:/ProjectMobile/others/devuser/debug/";

    /// <summary>
    /// 是否版本更新
    /// </summary>
    public static bool IsVersionUpdate = true;

    /// <summary>
    /// 本地化语言环境
    /// </summary>
    public static string L10n = "zhCN";

  
}
