using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// A chat command written as a template ("/setsize <playername> 0.5"): its first word is the
/// command, the other words say in which order the player name and the value are typed.
/// </summary>
public class ChatCommandSettings
{
    const string PLAYERNAME = "<playername>";

    string template;
    ApplyEffectType effectType;
    List<EnumUserRole> roles;

    static string currentUserCommand = "";

    static List<EnumUserRole> ROLES_MODERATOR = new List<EnumUserRole>() { EnumUserRole.MODO, EnumUserRole.SUPERMODO, EnumUserRole.ADMIN };

    static List<ChatCommandSettings> commands = new List<ChatCommandSettings>()
    {
        new ChatCommandSettings() { template = CanvasInterface.COMMAND_SET_COLOR, effectType = ApplyEffectType.SET_COLOR, roles = ROLES_MODERATOR },
        new ChatCommandSettings() { template = CanvasInterface.COMMAND_SET_COLOR2, effectType = ApplyEffectType.SET_COLOR, roles = ROLES_MODERATOR },
        new ChatCommandSettings() { template = CanvasInterface.COMMAND_SET_SIZE, effectType = ApplyEffectType.SET_SIZE, roles = ROLES_MODERATOR },
        new ChatCommandSettings() { template = CanvasInterface.COMMAND_SET_SIZE2, effectType = ApplyEffectType.SET_SIZE, roles = ROLES_MODERATOR },
        new ChatCommandSettings() { template = CanvasInterface.COMMAND_SET_OPACITY, effectType = ApplyEffectType.SET_OPACITY, roles = ROLES_MODERATOR },
        new ChatCommandSettings() { template = CanvasInterface.COMMAND_SET_OPACITY2, effectType = ApplyEffectType.SET_OPACITY, roles = ROLES_MODERATOR },
    };

    public static void SetCurrentUserCommand(string message)
    {
        currentUserCommand = message;
    }

    /// <summary>
    /// Runs the command open to this role whose base is the typed command, on the line kept by
    /// SetCurrentUserCommand; null when none matches.
    /// </summary>
    public static ChatCommandSettings TryExecuteAnyMatchingCommand(string command, EnumUserRole role)
    {
        ChatCommandSettings setting = commands.FirstOrDefault(c => c.GetCommandBase() == command && c.roles.Contains(role));
        if (setting == null)
        {
            return null;
        }

        List<string> templateArgs = setting.template.Split(' ').ToList();
        List<string> args = currentUserCommand.Split(' ').ToList();
        int indexPlayername = templateArgs.IndexOf(PLAYERNAME);
        int indexValue = indexPlayername == 1 ? 2 : 1;

        // With the name left out, the sender's own name takes its place.
        if (args.Count < templateArgs.Count)
        {
            args.Insert(indexPlayername, Engine.GetAccount().playername);
        }

        var characterEffect = new CharacterEffect();
        characterEffect.EffectType = setting.effectType;
        if (setting.effectType == ApplyEffectType.SET_COLOR)
        {
            characterEffect.stringValue = args[indexValue];
        }
        else
        {
            characterEffect.floatValue = float.Parse(args[indexValue], CultureInfo.InvariantCulture);
        }
        var ctsApplyEffect = new CTSApplyEffect();
        ctsApplyEffect.Username = args[indexPlayername];
        ctsApplyEffect.characterEffect = characterEffect;
        Engine.Main.SendClass(ctsApplyEffect);
        return setting;
    }

    public static List<ChatCommandSettings> GetCommandsListFor(EnumUserRole role, bool isForProfile, bool isSelf)
    {
        return commands.Where(c => c.roles.Contains(role)).ToList();
    }

    public string GetCommandBase()
    {
        return template.Split(' ')[0];
    }

    public string GetDefaultTemplateWithValues(string username)
    {
        return template.Replace(PLAYERNAME, username);
    }
}
