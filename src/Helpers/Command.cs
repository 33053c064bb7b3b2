using System.Windows.Input;

namespace Cross_Platform.FenviFen.VPN.Helpers;

/// <summary>
/// A command that is always enabled and runs an action, with or without its parameter.
/// </summary>
public class Command : ICommand
{
    private readonly Action<object> _execute;

    public Command(Action execute) : this(_ => execute())
    {
    }

    public Command(Action<object> execute)
    {
        _execute = execute;
    }

    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => _execute(parameter);
}
