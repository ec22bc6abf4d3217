/// <summary>
/// Creates one shared T on first Instance access with its parameterless constructor; Exists reports
/// whether that has happened without creating it.
/// </summary>
public class Singleton<T> where T:new()
{
    static readonly object _lock = new object();
    private static T _instance;

    protected Singleton()
    {
    }

    public static bool Exists
    {
        get { return _instance != null; }
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lock)
                {
                    _instance = new T();
                }
            }

            return _instance;
        }
    }
}
