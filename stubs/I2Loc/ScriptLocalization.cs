// Stand-in for I2.Loc.ScriptLocalization (I2 Localization): term texts from the game's Localization.csv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        const string FileName = "Localization.csv";

        static readonly object gate = new object();
        static List<string> languages;
        static Dictionary<string, string[]> terms;

        public static string Get(string term)
        {
            if (term == null)
            {
                return null;
            }
            Load();
            string[] texts;
            if (!terms.TryGetValue(term, out texts) || languages.Count == 0)
            {
                return term;
            }
            int column = languages.IndexOf(LocalizationManager.CurrentLanguage ?? string.Empty);
            if (column >= 0 && column < texts.Length && texts[column].Length > 0)
            {
                return texts[column];
            }
            return texts.Length > 0 ? texts[0] : term;
        }

        static void Load()
        {
            lock (gate)
            {
                if (terms != null)
                {
                    return;
                }
                var names = new List<string>();
                var table = new Dictionary<string, string[]>();
                // Reads a CSV file beside the program, whereas I2 takes its terms from its
                // language source assets.
                string path = Path.Combine(AppContext.BaseDirectory, FileName);
                if (File.Exists(path))
                {
                    List<List<string>> rows = Parse(File.ReadAllText(path, Encoding.UTF8));
                    if (rows.Count > 0)
                    {
                        for (int i = 1; i < rows[0].Count; i++)
                        {
                            names.Add(rows[0][i].Trim());
                        }
                    }
                    for (int r = 1; r < rows.Count; r++)
                    {
                        List<string> row = rows[r];
                        if (row.Count == 0 || row[0].Length == 0)
                        {
                            continue;
                        }
                        var texts = new string[names.Count];
                        for (int c = 0; c < names.Count; c++)
                        {
                            texts[c] = c + 1 < row.Count ? row[c + 1] : string.Empty;
                        }
                        table[row[0]] = texts;
                    }
                }
                else
                {
                    UnityEngine.Debug.LogWarning("Localization file not found: " + path);
                }
                languages = names;
                terms = table;
            }
        }

        static List<List<string>> Parse(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            bool any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            cell.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        cell.Append(ch);
                    }
                    continue;
                }
                if (ch == '"')
                {
                    quoted = true;
                    any = true;
                }
                else if (ch == ',')
                {
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    any = true;
                }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    if (any || cell.Length > 0)
                    {
                        row.Add(cell.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    cell.Length = 0;
                    any = false;
                }
                else if (ch != '\uFEFF' || i > 0)
                {
                    cell.Append(ch);
                    any = true;
                }
            }
            if (any || cell.Length > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
