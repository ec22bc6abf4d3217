/*
 * Holds a map object's placement and behaviour settings as JSON strings, and Init parses each one
 * into typed cache fields. Init calls one private reader per string. Each reader writes defaults
 * when its string is empty, and otherwise sets only the values whose keys are present. IsActive
 * reads the active distances that Init fills, so Init must run first.
 */
using UnityEngine;

//SELF_START
using LitJson;
//SELF_END

public partial class ConfigMapObjectData:ConfigBase {
	public int id;
	public int group;
	public int scheme;
	public int item_id;
	public string trans;
	public string box_collider;
	public string jump_pad;
	public string motion;
	public string action;
	public string anim;
    public string rnd_x;
	public string active;
	public string rotation;

    //下面是运行时缓存字段, 防止重复解析Json
    public Vector3 trans_pos;
    public Quaternion trans_rot;
    public Vector3 trans_scale;
    public Vector3 box_collider_center;
    public Vector3 box_collider_size;
    public Item.JumpPadParms jump_pad_jpp;
    public ObstacleAi.MotionTypes motion_type;
    public float motion_trigger_distance;
    public float motion_speed;
    public ObstacleAi.ActionTypes action_type;
    public float action_trigger_distance;
    public float action_move_distance;
    public float action_move_speed;
    public string anim_name;
    public float anim_trigger_distance;
    public float active_distance_min;
    public float active_distance_max;
    public ObstacleAi.RotateTypes rotation_type;
    public float rotation_trigger_distance;
    public float rotation_angles;
    //缓存字段结束

    public void Init()
    {
        // The fields are passed by ref and written in place. When a string is non-empty but lacks
        // a key, that field keeps whatever value it held before Init.
        GetTransform(ref this.trans_pos, ref this.trans_rot, ref this.trans_scale);
        GetBoxCollider(ref this.box_collider_center, ref this.box_collider_size);
        GetJumpPadParms(ref this.jump_pad_jpp);
        GetMotion(ref this.motion_type, ref this.motion_trigger_distance, ref this.motion_speed);
        GetAction(ref this.action_type, ref this.action_trigger_distance, ref this.action_move_distance, ref this.action_move_speed);
        GetAnim(ref this.anim_name, ref this.anim_trigger_distance);
        GetActive(ref this.active_distance_min,ref this.active_distance_max);
        GetRotation(ref this.rotation_type, ref this.rotation_trigger_distance, ref this.rotation_angles);
    }

    private void GetTransform(ref Vector3 pos, ref Quaternion rot, ref Vector3 scale)
    {
        if (string.IsNullOrEmpty(this.trans))
        {
            pos = Vector3.zero;
            rot = Quaternion.identity;
            scale = Vector3.one;
            return;
        }

        JsonReader jr = new JsonReader(this.trans);
        JsonData jd = JsonMapper.ToObject(jr);

        // p, r and s are each "x,y,z" strings. r holds Euler angles in degrees, converted by
        // Quaternion.Euler, so "0,90,0" turns the object 90 degrees about Y. Fewer than three
        // parts throws, and a part that fails to parse becomes 0.
        if (jd.Keys.Contains("p"))
        {
            string[] _pos = ((string)jd["p"]).Split(new char[] { ',' });
            float.TryParse(_pos[0], out pos.x);
            float.TryParse(_pos[1], out pos.y);
            float.TryParse(_pos[2], out pos.z);
        }

        if (jd.Keys.Contains("r"))
        {
            string[] _rot = ((string)jd["r"]).Split(new char[] { ',' });
            Vector3 euler = Vector3.zero;
            float.TryParse(_rot[0], out euler.x);
            float.TryParse(_rot[1], out euler.y);
            float.TryParse(_rot[2], out euler.z);

            rot = Quaternion.Euler(euler);
        }

        if (jd.Keys.Contains("s"))
        {
            string[] _scale = ((string)jd["s"]).Split(new char[] { ',' });
            float.TryParse(_scale[0], out scale.x);
            float.TryParse(_scale[1], out scale.y);
            float.TryParse(_scale[2], out scale.z);
        }
    }

    /// <summary>
    /// 获取碰撞盒参数
    /// </summary>
    /// <param name="center"></param>
    /// <param name="size"></param>
    private void GetBoxCollider(ref Vector3 center, ref Vector3 size)
    {
        // With no settings, the box is a unit box centred on the origin.
        if (string.IsNullOrEmpty(this.box_collider))
        {
            center = Vector3.zero;
            size = Vector3.one;
            return;
        }

        JsonReader jr = new JsonReader(this.box_collider);
        JsonData jd = JsonMapper.ToObject(jr);

        // center and size use the same three-part comma format as the transform values.
        if (jd.Keys.Contains("center"))
        {
            string[] _center = ((string)jd["center"]).Split(new char[] { ',' });
            float.TryParse(_center[0], out center.x);
            float.TryParse(_center[1], out center.y);
            float.TryParse(_center[2], out center.z);
        }

        if (jd.Keys.Contains("size"))
        {
            string[] _size = ((string)jd["size"]).Split(new char[] { ',' });
            float.TryParse(_size[0], out size.x);
            float.TryParse(_size[1], out size.y);
            float.TryParse(_size[2], out size.z);
        }
    }

    private void GetMotion(ref ObstacleAi.MotionTypes type, ref float triggerDistance, ref float speed)
    {
        // With no settings, the object is Static, with trigger distance 100 and speed 20.
        if (string.IsNullOrEmpty(this.motion))
        {
            type = ObstacleAi.MotionTypes.Static;
            triggerDistance = 100;
            speed = 20;
            return;
        }

        JsonReader jr = new JsonReader(this.motion);
        JsonData jd = JsonMapper.ToObject(jr);

        // type must be a JSON string such as "2". It is parsed to an int and then cast to the
        // enum, and a string that fails to parse yields 0.
        if (jd.Keys.Contains("type"))
        {
            int t = 0;
            int.TryParse((string)jd["type"], out t);
            type = (ObstacleAi.MotionTypes)t;
        }

        if (jd.Keys.Contains("param"))
        {
            // param is "triggerDistance,speed", and both parts are required.
            string[] _parm = ((string)jd["param"]).Split(new char[] { ',' });
            float.TryParse(_parm[0], out triggerDistance);
            float.TryParse(_parm[1], out speed);
        }
    }

    private void GetAction(ref ObstacleAi.ActionTypes type, ref float triggerDistance, ref float moveDistance, ref float moveSpeed)
    {
        // The defaults are ActionTypes.None, trigger distance 40, move distance 3 and move speed
        // 10.
        if (string.IsNullOrEmpty(this.action))
        {
            type = ObstacleAi.ActionTypes.None;
            triggerDistance = 40;
            moveDistance = 3;
            moveSpeed = 10;
            return;
        }

        JsonReader jr = new JsonReader(this.action);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("type"))
        {
            int t = 0;
            int.TryParse((string)jd["type"], out t);
            type = (ObstacleAi.ActionTypes)t;
        }

        if (jd.Keys.Contains("param"))
        {
            // param holds three parts in this order: trigger distance, move distance, move speed.
            string[] _parm = ((string)jd["param"]).Split(new char[] { ',' });
            float.TryParse(_parm[0], out triggerDistance);
            float.TryParse(_parm[1], out moveDistance);
            float.TryParse(_parm[2], out moveSpeed);
        }
    }

    private void GetAnim(ref string animName, ref float triggerDistance)
    {
        // With no settings, there is no animation name and the trigger distance is 40. name is
        // taken as it is, and param is a single number string.
        if (string.IsNullOrEmpty(this.anim))
        {
            animName = string.Empty;
            triggerDistance = 40;
            return;
        }

        JsonReader jr = new JsonReader(this.anim);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("name"))
        {
            animName = (string)jd["name"];
        }

        if (jd.Keys.Contains("param"))
        {
            float.TryParse((string)jd["param"], out triggerDistance);
        }
    }

    private void GetActive(ref float distanceMin, ref float distanceMax)
    {
        // Both bounds default to 0, which IsActive treats as no limit.
        if (string.IsNullOrEmpty(this.active))
        {
            distanceMin = 0;
            distanceMax = 0;
            return;
        }

        JsonReader jr = new JsonReader(this.active);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("min"))
        {
            float.TryParse((string)jd["min"], out distanceMin);
        }

        if (jd.Keys.Contains("max"))
        {
            float.TryParse((string)jd["max"], out distanceMax);
        }
    }

    /// <summary>
    /// A bound only applies when it is above 0, and a distance equal to a bound still counts as
    /// active. Example: with min 10 and max 50, the result is false at 5, true at 30 and false at
    /// 60. With min 0 and max 50, every distance up to 50 is active.
    /// </summary>
    public bool IsActive(float currentDist)
    {
        if (((this.active_distance_min > 0) && (this.active_distance_min > currentDist)) ||
            ((this.active_distance_max > 0) && (this.active_distance_max < currentDist)))
        {
            return false;
        }
        return true;
    }

    private void GetRotation(ref ObstacleAi.RotateTypes type, ref float triggerDistance, ref float angles)
    {
        // The defaults are RotateTypes.None, trigger distance 60 and angle 0.
        if (string.IsNullOrEmpty(this.rotation))
        {
            type = ObstacleAi.RotateTypes.None;
            triggerDistance = 60;
            angles = 0;
            return;
        }

        JsonReader jr = new JsonReader(this.rotation);
        JsonData jd = JsonMapper.ToObject(jr);

        if (jd.Keys.Contains("type"))
        {
            int t = 0;
            int.TryParse((string)jd["type"], out t);
            type = (ObstacleAi.RotateTypes)t;
        }

        if (jd.Keys.Contains("param"))
        {
            // param is "triggerDistance,angles". type follows the same string-then-int rule as the
            // motion type.
            string[] _parm = ((string)jd["param"]).Split(new char[] { ',' });
            float.TryParse(_parm[0], out triggerDistance);
            float.TryParse(_parm[1], out angles);
        }
    }
}
