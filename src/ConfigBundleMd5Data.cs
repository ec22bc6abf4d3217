using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配置数据 bundle  md5
/// </summary>
public class ConfigBundleMd5Data : ScriptableObject
{
    //一些文件
    public List<BundleMd5Data> content = new List<BundleMd5Data>();
}
