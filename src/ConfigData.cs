/*
 * Holds one loaded configuration sheet as parallel arrays of field names and type codes, plus an
 * array of row objects, and answers lookups over them. Lookups by id scan every row and match the
 * boxed int in column 0. Lookups by name first turn the field name into a column index with
 * GetFieldByName. The string-keyed overloads chain through the int-keyed ones, and a missing id or
 * unknown field name yields null rather than an exception.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 配置数据
/// </summary>
[Serializable]
public class ConfigData
{
    /// <summary>
    /// 配置表中所有的配置行
    /// </summary>
    public ConfigSheetLine[] data;
    /// <summary>
    /// 配置表中所有字段的名字
    /// </summary>
    public string[] fieldNames;
    /// <summary>
    /// 配置表中所有字段的数据类型
    /// </summary>
    public int[] fieldTypes;

    public byte FileType;
    /// <summary>
    /// 原始的xml数据
    /// </summary>
    public string xmlText;

    /// <summary>
    /// 获取特定ID的数据
    /// </summary>
    /// <param name="id">数据的ID</param>
    public ConfigSheetLine GetData(int id)
    {
        // Linear scan: the first row whose column 0 equals id wins, so later duplicates are never
        // returned. Column 0 must hold a boxed int, or the cast throws.
        foreach(ConfigSheetLine csLine in data)
        {
            if((int)csLine.GetData(0) == id)
                return csLine;
        }
        return null;
    }
    /// <summary>
    /// 获取特定ID、字段的数据
    /// </summary>
    /// <param name="id">数据的ID</param>
    /// <param name="field">字段索引</param>
    public object GetData(int id, int field)
    {
        ConfigSheetLine csLine = GetData(id);
        if(csLine != null)
            return csLine.GetData(field);
        return null;
    }
    /// <summary>
    /// 获取特定ID、字段的数据
    /// </summary>
    /// <param name="id">数据的ID</param>
    /// <param name="fieldName">字段名称</param>
    public object GetData(int id, string fieldName)
    {
        // An unknown name gives -1, which becomes a null result here instead of an index error.
        int field = GetFieldByName(fieldName);
        if(field >= 0)
        {
            return GetData(id, field);
        }
        return null;
    }
    /// <summary>
    /// 按行数获取数据
    /// </summary>
    /// <param name="row">行数，从0开始</param>
    public ConfigSheetLine GetDataByRow(int row)
    {
        // Unlike the id lookups, an out-of-range row throws IndexOutOfRangeException rather than
        // returning null.
        return data[row];
    }
    /// <summary>
    /// 按行数获取数据
    /// </summary>
    /// <param name="row">行数，从0开始</param>
    /// <param name="field">字段索引</param>
    public object GetDataByRow(int row, int field)
    {
        ConfigSheetLine csLine = GetDataByRow(row);
        if(csLine != null)
            return csLine.GetData(field);
        return null;
    }
    /// <summary>
    /// 按行数获取数据
    /// </summary>
    /// <param name="row">行数，从0开始</param>
    /// <param name="fieldName">字段名称</param>
    public object GetDataByRow(int row, string fieldName)
    {
        ConfigSheetLine csLine = GetDataByRow(row);
        if(csLine != null)
        {
            int field = GetFieldByName(fieldName);
            if(field >= 0)
            {
                return csLine.GetData(field);
            }
        }
        return null;
    }
    /// <summary>
    /// 获取字段的数据类型
    /// </summary>
    /// <param name="field">字段索引</param>
    public int GetDataType(int field)
    {
        return fieldTypes[field];
    }
    /// <summary>
    /// 获取字段索引
    /// </summary>
    /// <param name="fieldName">字段名称</param>
    public int GetFieldByName(string fieldName)
    {
        // The comparison is exact and case-sensitive; the first matching column is returned, and
        // -1 signals that no field has this name.
        for(int i = 0; i<fieldNames.Length; ++i)
        {
            if(fieldNames[i] == fieldName)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// 获取字段数目
    /// </summary>
    public int GetFieldCount()
    {
        return fieldNames.Length;
    }
    /// <summary>
    /// 根据索引获取字段名称
    /// </summary>
    /// <param name="field">字段索引</param>
    public string GetFieldName(int field)
    {
        return fieldNames[field];
    }

    /// <summary>
    /// 通过字段名和字段值查询配置行
    /// </summary>
    public ConfigSheetLine[] GetLinesByFieldNameValue(string[] fieldNames, object[] values)
    {
        // The parameter fieldNames hides the member of the same name, but column indexes still
        // come from the sheet's own names through GetFieldByName. If any requested name is
        // unknown, the whole query returns null.
        int fcount = fieldNames.Length;
        int[] fieldIndexes = new int[fcount];
        for (int i = 0; i < fcount; i++)
        {
            fieldIndexes[i] = GetFieldByName(fieldNames[i]);
            if (fieldIndexes[i] < 0)
                return null;
        }
        List<ConfigSheetLine> configSheetLines = null;
        foreach (ConfigSheetLine csLine in data)
        {
            bool checkpass = true;
            for (int i = 0; i < fcount; i++)
            {
                // Equals on the boxed cell is type-sensitive: a cell holding int 5 matches a value
                // of int 5 but not long 5 or string "5". Every given field must match for the row
                // to be kept.
                if (csLine.GetData(fieldIndexes[i]).Equals(values[i]) == false)
                {
                    checkpass = false;
                    break;
                }
            }
            if (checkpass)
            {
                if (configSheetLines == null)
                    configSheetLines = new List<ConfigSheetLine>();
                configSheetLines.Add(csLine);
            }
        }
        // No match returns null, never an empty array, so callers test for null.
        if (configSheetLines != null)
        {
            return configSheetLines.ToArray();
        }
        return null;
    }
    /// <summary>
    /// 获取记录数目
    /// </summary>
    public int GetRecordCount()
    {
        return data.Length;
    }
}
