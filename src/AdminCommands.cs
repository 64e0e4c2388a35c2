using Common.Utilities.Console;

/// <summary>
/// Admin commands typed into the debug console. They are the server's GM commands, so a command
/// goes to the server as typed, through the console core; false when no console is ready to send it.
/// </summary>
public static class AdminCommands
{
    public static bool Parse(string command)
    {
        if (ConsoleCore._consoleSelector == null)
        {
            return false;
        }

        ConsoleCore.Send(command.Trim());
        return true;
    }
}
