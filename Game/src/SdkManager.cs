/// <summary>
/// InitSDK has an empty body, while the private InitService calls Init on the TX_RoomService
/// singleton.
/// </summary>
public class SdkManager : Singleton<SdkManager>{
    public void InitSDK(string playerName)
    {
    }

    void InitService()
    {
        ManagerTemplate<TX_RoomService>.Instance.Init();
        ManagerTemplate<TX_RoomService>.Instance.Init();
    }
}
