/// <summary>
/// Gives each deriving type one shared instance, created once through its parameterless
/// constructor.
/// </summary>
public abstract class Singleton<T> where T : Singleton<T>, new()
{
    protected Singleton() { }

    public static readonly T instance = new T();
}
