using System.Collections.Generic;

public class ChatCommandSettings
{
    public static void SetCurrentUserCommand(string message)
    {
    }

    public static ChatCommandSettings TryExecuteAnyMatchingCommand(string command, EnumUserRole role)
    {
        return null;
    }

    public static List<ChatCommandSettings> GetCommandsListFor(EnumUserRole role, bool b1, bool isSelf)
    {
        return new List<ChatCommandSettings>();
    }

    public string GetCommandBase()
    {
        return null;
    }

    public string GetDefaultTemplateWithValues(string username)
    {
        return null;
    }
}
