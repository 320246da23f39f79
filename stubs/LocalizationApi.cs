// Stand-in for the localization API plugin, which is not here: it reads a plugin's English texts and
// describes its settings with them.
using System.Collections.Generic;
using System.IO;
using BepInEx.Configuration;
using Newtonsoft.Json;

namespace GraveyardKeeper2LocalizationAPI.Api
{
    public static class LocalizationApi
    {
        public static ModLocalizer For(string guid) { return new ModLocalizer(); }
    }

    public class ModLocalizer
    {
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public void RegisterJson(string path)
        {
            texts = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(
                File.ReadAllText(path))["English"];
        }

        public ConfigDescription Config(string key, int order, string section, string sectionKey,
                                        int sectionOrder, object acceptableValues)
        {
            string text;
            return new ConfigDescription(texts.TryGetValue(key, out text) ? text : key, acceptableValues);
        }
    }
}
