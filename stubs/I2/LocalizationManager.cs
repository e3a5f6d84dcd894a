// Stand-in for I2 Localization (Inter Illusion): term translations for the current language from the CSV
// Resources/I2Languages (header "Key,en,ru,...", one term a line, quoted values may hold commas).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static string currentLanguageCode = "en";
        private static Dictionary<string, Dictionary<string, string>> languages;

        public static string CurrentLanguageCode
        {
            get { return currentLanguageCode; }
            set { currentLanguageCode = value; }
        }

        public static string GetTermTranslation(string term)
        {
            return GetTranslation(term);
        }

        public static string GetTranslation(string term)
        {
            if (languages == null)
            {
                Load();
            }
            Dictionary<string, string> terms;
            string value;
            if (term != null && languages.TryGetValue(currentLanguageCode, out terms) && terms.TryGetValue(term, out value))
            {
                return value;
            }
            return null;
        }

        public static void Reset()
        {
            languages = null;
            currentLanguageCode = "en";
        }

        private static void Load()
        {
            languages = new Dictionary<string, Dictionary<string, string>>();
            // Terms come from one CSV text asset in Resources here; the real plug-in reads them
            // from its language source assets.
            var asset = Resources.Load<TextAsset>("I2Languages");
            if (asset == null)
            {
                Debug.LogWarning("I2 Localization: Resources/I2Languages not found");
                return;
            }
            List<string> header = null;
            foreach (var line in asset.text.Split('\n'))
            {
                var trimmed = line.TrimEnd('\r');
                if (trimmed.Length == 0)
                {
                    continue;
                }
                var cells = SplitCsvLine(trimmed);
                if (header == null)
                {
                    header = cells;
                    for (int i = 1; i < header.Count; i++)
                    {
                        languages[header[i].Trim()] = new Dictionary<string, string>();
                    }
                    continue;
                }
                for (int i = 1; i < header.Count && i < cells.Count; i++)
                {
                    languages[header[i].Trim()][cells[0]] = cells[i];
                }
            }
        }

        private static List<string> SplitCsvLine(string line)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    cells.Add(cell.ToString());
                    cell.Clear();
                }
                else
                {
                    cell.Append(c);
                }
            }
            cells.Add(cell.ToString());
            return cells;
        }
    }
}
