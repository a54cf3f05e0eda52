// Replacement for LocalizationManager, the library that loads a mod's translations into the game:
// reads the calling plugin's embedded English.yml and adds each word to Localization.instance.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using YamlDotNet.Serialization;

namespace LocalizationManager;

public static class Localizer
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Load()
    {
        Assembly plugin = Assembly.GetCallingAssembly();
        string resourceName = plugin.GetManifestResourceNames().Single(name => name.EndsWith("English.yml"));
        using var reader = new StreamReader(plugin.GetManifestResourceStream(resourceName));
        foreach (KeyValuePair<string, string> word in new DeserializerBuilder().Build().Deserialize<Dictionary<string, string>>(reader))
            Localization.instance.AddWord(word.Key, word.Value);
    }
}
