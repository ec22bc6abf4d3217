/// <summary>
/// Type codes for each column of a sheet; ConfigData.fieldTypes holds one of these per field, in
/// the same order as fieldNames.
/// </summary>
public class ConfigDataType
{
    /// <summary>
    /// 未知类型
    /// </summary>
    public const int UNKNOWN = 0;
    /// <summary>
    /// 32位整数
    /// </summary>
    public const int INT = 1;
    /// <summary>
    /// 布尔型
    /// </summary>
    public const int BOOL = 2;
    /// <summary>
    /// 浮点型
    /// </summary>
    public const int FLOAT = 3;
    /// <summary>
    /// 64位整数
    /// </summary>
    public const int LONG = 4;
    /// <summary>
    /// 双精度浮点数
    /// </summary>
    public const int DOUBLE = 5;
    /// <summary>
    /// 字符串
    /// </summary>
    public const int STRING = 6;
    /// <summary>
    /// 枚举
    /// </summary>
    public const int ENUM = 7;
    /// <summary>
    /// 数组
    /// </summary>
    public const int ARRAY = 8;
    /// <summary>
    /// Json数据
    /// </summary>
    public const int JSON = 9;
    /// <summary>
    /// 自定义类型
    /// </summary>
    public const int CUSTOM = 10;
    /// <summary>
    /// 日期和时间
    /// </summary>
    public const int DATETIME = 11;
}
