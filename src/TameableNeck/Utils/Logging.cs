/*
 * Static wrappers that pass debug, info, warning and error messages to the plugin's shared logger,
 * so other code needs no reference to it.
 */
using BepInEx;

namespace TameableNeck.Utils;

internal static class Logging
{
    public static void LogDebug(string debug)
    {
        Plugin.TNLogger.LogDebug(debug);
    }

    public static void LogInfo(string info)
    {
        Plugin.TNLogger.LogInfo(info);
    }

    public static void LogWarning(string warning)
    {
        Plugin.TNLogger.LogWarning(warning);
    }

    public static void LogError(string error)
    {
        Plugin.TNLogger.LogError(error);
    }
}
