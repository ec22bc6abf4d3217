using System;
using System.Collections;
using System.Reflection;
using LitJson;

/// <summary>
/// 配置行基类: a row class's public fields are filled from the sheet's columns of the same name;
/// fields with no column (the rows' own caches) are left alone. NId is the row's key, column 0.
/// </summary>
public class ConfigBase
{
    public int NId;

    public void LoadConfigByLine(ConfigData configData, ConfigSheetLine line)
    {
        NId = Convert.ToInt32(line.GetData(0));
        Type type = GetType();
        for (int i = 0; i < configData.fieldNames.Length; ++i)
        {
            FieldInfo field = type.GetField(configData.fieldNames[i], BindingFlags.Public | BindingFlags.Instance);
            if (field == null)
                continue;
            field.SetValue(this, ConvertValue(line.GetData(i), field.FieldType));
        }
    }

    static object ConvertValue(object value, Type type)
    {
        if (value == null)
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(string))
            return value as string ?? JsonMapper.ToJson(value);
        if (type.IsArray)
        {
            IList items = value as IList;
            Type elementType = type.GetElementType();
            Array array = Array.CreateInstance(elementType, items == null ? 0 : items.Count);
            for (int i = 0; i < array.Length; ++i)
                array.SetValue(ConvertValue(items[i], elementType), i);
            return array;
        }
        if (type.IsEnum)
            return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt32(value));
        return Convert.ChangeType(value, type);
    }
}
