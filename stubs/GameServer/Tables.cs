// Stand-in for the game's server: the config tables it shares with the client, read from the bundle
// folder (ConfigXData.a: {"type":"ConfigAsset","name":..,"fields":{"fieldNames":[..],"rows":[[..]]}}),
// for the ids the server hands out (first character, first level, items, achievements...).
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

public partial class GameServer
{
    public sealed class Tables
    {
        private readonly string m_dir;
        private readonly Dictionary<string, List<Dictionary<string, JsonData>>> m_cache = new Dictionary<string, List<Dictionary<string, JsonData>>>();

        public Tables(string bundleDir)
        {
            m_dir = bundleDir;
        }

        /// <summary>
        /// The rows of a table by its short name ("Player" reads ConfigPlayerData.a), each a map
        /// from field name to cell; null when the table is not there or does not read.
        /// </summary>
        public List<Dictionary<string, JsonData>> Rows(string table)
        {
            List<Dictionary<string, JsonData>> rows;
            if (m_cache.TryGetValue(table, out rows))
                return rows;
            rows = Read(Path.Combine(m_dir ?? "", "Config" + table + "Data.a"));
            m_cache[table] = rows;
            return rows;
        }

        static List<Dictionary<string, JsonData>> Read(string file)
        {
            if (!File.Exists(file))
                return null;
            try
            {
                JsonData fields = JsonMapper.ToObject(File.ReadAllText(file))["fields"];
                JsonData names = fields["fieldNames"];
                JsonData cells = fields["rows"];
                List<Dictionary<string, JsonData>> rows = new List<Dictionary<string, JsonData>>();
                for (int r = 0; r < cells.Count; ++r)
                {
                    Dictionary<string, JsonData> row = new Dictionary<string, JsonData>();
                    for (int f = 0; f < names.Count && f < cells[r].Count; ++f)
                        row[(string)names[f]] = cells[r][f];
                    rows.Add(row);
                }
                return rows;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Whether the table is there and has a row whose column 'key' is id.</summary>
        public bool Has(string table, int id, string key = "id")
        {
            return Row(table, id, key) != null;
        }

        public Dictionary<string, JsonData> Row(string table, int id, string key = "id")
        {
            List<Dictionary<string, JsonData>> rows = Rows(table);
            if (rows == null)
                return null;
            foreach (Dictionary<string, JsonData> row in rows)
                if (Int(row, key, int.MinValue) == id)
                    return row;
            return null;
        }

        public static int Int(Dictionary<string, JsonData> row, string field, int def = 0)
        {
            JsonData cell;
            return row != null && row.TryGetValue(field, out cell) ? AsInt(cell, def) : def;
        }

        public static string Str(Dictionary<string, JsonData> row, string field)
        {
            JsonData cell;
            if (row == null || !row.TryGetValue(field, out cell) || cell == null)
                return null;
            return cell.IsString ? (string)cell : cell.ToJson();
        }
    }

    /// <summary>An int from a cell: a number, or a string holding one.</summary>
    public static int AsInt(JsonData cell, int def)
    {
        if (cell == null)
            return def;
        if (cell.IsInt) return (int)cell;
        if (cell.IsLong) return (int)(long)cell;
        if (cell.IsDouble) return (int)(double)cell;
        int value;
        if (cell.IsString && int.TryParse((string)cell, out value)) return value;
        return def;
    }
}
