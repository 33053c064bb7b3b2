using System.Windows.Input;

namespace Cross_Platform.FenviFen.VPN.Helpers;

/// <summary>
/// A command that is always enabled and runs an action with its parameter as a T.
/// </summary>
public class CommandType<T> : ICommand
{
    private readonly Action<T> _execute;

    public CommandType(Action<T> execute)
    {
        _execute = execute;
    }

    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => _execute((T)parameter);
}
