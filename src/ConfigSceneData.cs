using UnityEngine;

//SELF_START
//SELF_END

/// <summary>
/// 地图数据
/// </summary>
public class ConfigSceneData : ConfigBase
{
    /// <summary>
    /// 地图编号
    /// </summary>
    public int id;
    /// <summary>
    /// 地图名称
    /// </summary>
    public string name;
    /// <summary>
    /// 地图头
    /// </summary>
    public int head;
    /// <summary>
    /// 地图尾
    /// </summary>
    public int tail;
    /// <summary>
    /// 地图中间
    /// </summary>
    public int[] middle;
    /// <summary>
    /// 提示道具
    /// </summary>
    public string effect_tips;
    /// <summary>
    /// 天气效果
    /// </summary>
    public string effect_weather;
    /// <summary>
    /// 地图长度
    /// </summary>
    public int distance;
    /// <summary>
    /// 初始地图
    /// </summary>
    public int init_num;
    /// <summary>
    /// 地图数量
    /// </summary>
    public int track_num;
    /// <summary>
    /// 飞行高度
    /// </summary>
    public float fly_height;
    /// <summary>
    /// 模式(0,1,2)
    /// </summary>
    public int play_mode;
    /// <summary>
    /// 标志(0,1,2)
    /// </summary>
    public int flags;
}
