/// <summary>
/// Lazily creates one T with new T() on the first read of Instance, then returns that same object.
/// </summary>
public class Singleton<T> where T : new()
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (Singleton<T>._instance == null)
            {
                Singleton<T>._instance = new T();
            }
            return Singleton<T>._instance;
        }
    }
}
