// Stand-in for the game server's copy of the design tables (not here): reads the shipped 001_MelmeRen/Resources/Tables/*.xml.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace StandIn.Server
{
    /// <summary>The rows of a table, each a column name -> text map, read once.</summary>
    public static class GameTables
    {
        public static readonly string Folder = Path.Combine(SourceDir(), "..", "..", "001_MelmeRen", "Resources", "Tables");
        static readonly Dictionary<string, List<Dictionary<string, string>>> cache = new Dictionary<string, List<Dictionary<string, string>>>();

        static string SourceDir([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

        public static List<Dictionary<string, string>> Rows(string name)
        {
            lock (cache)
            {
                List<Dictionary<string, string>> rows;
                if (!cache.TryGetValue(name, out rows))
                {
                    rows = XDocument.Load(Path.Combine(Folder, name + ".xml")).Root.Elements("Node")
                        .Select(n => n.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value.Trim())).ToList();
                    cache[name] = rows;
                }
                return rows;
            }
        }

        /// <summary>A column as a number; a missing column is 0.</summary>
        public static long Num(this Dictionary<string, string> row, string column)
        {
            string text;
            return row.TryGetValue(column, out text) ? long.Parse(text, CultureInfo.InvariantCulture) : 0;
        }

        public static Dictionary<string, string> Row(string name, string column, long value)
        {
            return Rows(name).FirstOrDefault(r => r.Num(column) == value);
        }

        /// <summary>A _RefShardConfig value.</summary>
        public static long Config(string name)
        {
            return Rows("_RefShardConfig").First(r => r["ConfigName"] == name).Num("Value");
        }
    }
}
