/*
 * Holds one guide step's settings, and Init turns its skip settings into runtime values. Init
 * checks ignore_type against GuideManager.SkipType and picks the JSON key that carries the target
 * id for that kind of skip. It then reads ignore_value into ignore_id and ignore_count. Init must
 * run before ignore_id or ignore_count are read, because nothing else here fills them.
 */
using UnityEngine;
using LitJson;

//SELF_START
using System;
//SELF_END

public class ConfigGuideData:ConfigBase {

    public int id; //引导编号
    public int next_id; //下一步编号
    public int record_id; //引导记录存储变量(序号)
    public int record_id2; //引导记录存储变量(位值)
    public int condition; //触发模式
    public int[] cond_value; //条件参数
    public int ignore_type; //跳过类型
    public string ignore_value; //跳过参数
    public string trigger_wnd; //触发对话框
    public string trigger_func; //触发按钮
    public int trigger_type; //按钮类型（1、上下拖曳按钮为上引导；2、连点拖曳按钮为下引导）
    public string mask; //遮罩(遮罩区域UIRect,遮罩目标UIObject)
    public string cursor; //指针(指针类型,指针偏移,指针目标UIObject)
    public string conversation; //对话形象
    public float[] msg_tr; //对话框文本缩放系数
    public string dialog; //对话文本(文本对话框UIRect,左侧头像坐标UIObject,右侧头像坐标UIObject,文本内容)
    public int dialog_posType; //0底对齐，1顶对齐

    //运行时变量
    public int ignore_id;   //跳过条件的id
    public int ignore_count;//跳过条件的次数

    public void Init()
    {
        // A value at or below zero, or above SkipType.teamPos, means no skip. The type is reset to
        // 0 and both runtime fields are left untouched.
        if (ignore_type <= 0 || ignore_type > (int)GuideManager.SkipType.teamPos)
        {
            ignore_type = 0;
            return;
        }
        else if (string.IsNullOrEmpty(ignore_value))
        {
            Debug.Log("新手引导配置中，配置了ignore_type，但未配置ignore_value！");
            return;
        }

        JsonReader jr = new JsonReader(ignore_value);
        JsonData jd = JsonMapper.ToObject(jr);

        string id_name = "";
        // Example: ignore_type equal to SkipType.role with ignore_value {"role_id":3,"num":2}
        // gives ignore_id 3 and ignore_count 2. A value that matches none of the first three cases
        // uses the teamPos_id key.
        switch(ignore_type)
        {
            case (int)GuideManager.SkipType.role:
                id_name = "role_id";
                break;
            case (int)GuideManager.SkipType.level:
                id_name = "base_id";
                break;
            case (int)GuideManager.SkipType.stage:
                id_name = "level_id";
                break;
            case (int)GuideManager.SkipType.teamPos:
            default:
                id_name = "teamPos_id";
                break;
        }

        // Both values are cast straight to int, so the JSON must hold integers there. A missing
        // key only logs and leaves the field as it was.
        if (jd.Keys.Contains("num"))
        {
            ignore_count = (int)jd["num"];
        }
        else
        {
            Debug.Log("新手引导配置中，未能找到跳过条件的num!");
        }

        if (jd.Keys.Contains(id_name))
        {
            ignore_id = (int)jd[id_name];
        }
        else
        {
            Debug.Log("新手引导配置中，未能找到跳过条件的id: " + ignore_id);
        }
    }
}
