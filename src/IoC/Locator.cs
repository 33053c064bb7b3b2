namespace Cross_Platform.FenviFen.VPN.IoC;

/// <summary>
/// Holds the one shared instance of each service; App registers them at start.
/// </summary>
public static class Locator
{
    private static readonly Dictionary<Type, object> Services = new();

    public static void Register<T>(T service)
    {
        Services[typeof(T)] = service;
    }

    public static T Resolve<T>()
    {
        return (T)Services[typeof(T)];
    }
}
