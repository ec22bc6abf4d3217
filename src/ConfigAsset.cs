using UnityEngine;

/// <summary>
/// 配置资源: the asset a ConfigXData bundle holds, named after its row class. It keeps the sheet's
/// field names and rows; each cell is an int, a number, a string, or an array or object for the
/// columns that hold JSON or lists.
/// </summary>
public class ConfigAsset : ScriptableObject
{
    public string[] fieldNames;
    public object[][] rows;

    public ConfigData Deserialize()
    {
        ConfigData data = new ConfigData();
        data.fieldNames = fieldNames;
        data.fieldTypes = new int[fieldNames.Length];
        data.data = new ConfigSheetLine[rows.Length];
        for (int i = 0; i < rows.Length; ++i)
        {
            data.data[i] = new ConfigSheetLine();
            data.data[i].line = rows[i];
        }
        for (int f = 0; f < fieldNames.Length && rows.Length > 0; ++f)
            data.fieldTypes[f] = TypeOf(rows[0][f]);
        return data;
    }

    static int TypeOf(object cell)
    {
        if (cell is int)
            return ConfigDataType.INT;
        if (cell is long)
            return ConfigDataType.LONG;
        if (cell is double)
            return ConfigDataType.DOUBLE;
        if (cell is bool)
            return ConfigDataType.BOOL;
        if (cell is string)
            return ConfigDataType.STRING;
        if (cell is object[])
            return ConfigDataType.ARRAY;
        return cell == null ? ConfigDataType.UNKNOWN : ConfigDataType.JSON;
    }
}
