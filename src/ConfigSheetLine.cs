using System;

/// <summary>
/// 配置行
/// </summary>
[Serializable]
public class ConfigSheetLine
{
    /// <summary>
    /// 该行数据
    /// </summary>
    public object[] line;
    /// <summary>
    /// 获取该行数据某个字段的内容
    /// </summary>
    /// <param name="field">字段索引</param>
    public object GetData(int field)
    {
        // The field must lie within 0..line.Length-1; there is no bounds check.
        return line[field];
    }
}
