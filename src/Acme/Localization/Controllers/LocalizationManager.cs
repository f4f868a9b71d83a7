using System.Collections.Generic;
using System.IO;

namespace Acme.Localization.Controllers
{
    /// <summary>
    /// Texts of the game from the embedded Strings.txt: "Key=Text" lines under "[Section]" headers.
    /// Lines before the first header are the texts GetByKey reads, such as quest names by uid.
    /// </summary>
    public class LocalizationManager
    {
        private const string Strings = "Acme.Localization.Strings.txt";

        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public LocalizationManager()
        {
            var section = string.Empty;

            using (var reader = new StreamReader(typeof(LocalizationManager).Assembly.GetManifestResourceStream(Strings)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    var split = line.IndexOf('=');

                    if (line.StartsWith("["))
                    {
                        section = line.Trim('[', ']');
                    }
                    else if (split > 0 && !line.StartsWith("#"))
                    {
                        _texts[section + "/" + line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                    }
                }
            }
        }

        /// <summary>
        /// An unknown key gives an empty string.
        /// </summary>
        public string Get(string section, string key)
        {
            string text;
            if (_texts.TryGetValue(section + "/" + key, out text))
            {
                return text;
            }

            D.Log("No text for", section, key);
            return string.Empty;
        }

        public string GetByKey(string key)
        {
            return Get(string.Empty, key);
        }
    }
}
