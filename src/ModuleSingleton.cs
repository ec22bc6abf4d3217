namespace Module
{
    /// <summary>
    /// The module form of the singleton: it hands out the same instance as the global
    /// Singleton&lt;T&gt;, so code reading through either sees the same data.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        protected Singleton()
        {
        }

        public static T Instance
        {
            get { return global::Singleton<T>.Instance; }
        }
    }
}
