namespace Cross_Platform.FenviFen.VPN.Helpers;

/// <summary>
/// A command that is always enabled and runs an action, with or without its parameter.
/// </summary>
public class Command : CommandType<object>
{
    public Command(Action execute) : base(_ => execute())
    {
    }

    public Command(Action<object> execute) : base(execute)
    {
    }
}
