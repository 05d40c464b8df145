/// <summary>
/// Lazily creates one shared T through its parameterless constructor on first Instance access; the
/// getter never calls Init, so callers must invoke it themselves.
/// </summary>
public abstract class ManagerTemplate<T> where T:new() {
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    public abstract void Init();
    public abstract void Dispose();
}
