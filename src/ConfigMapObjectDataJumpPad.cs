using UnityEngine;
using LitJson;

public partial class ConfigMapObjectData
{
    /// <summary>
    /// jump_pad holds "delta" ("x,y,z", where the pad throws the player to), "height" and
    /// "duration" (strings); an empty jump_pad gives a pad that does nothing.
    /// </summary>
    private void GetJumpPadParms(ref Item.JumpPadParms jpp)
    {
        jpp = new Item.JumpPadParms(Vector3.zero, 0, 0);
        if (string.IsNullOrEmpty(this.jump_pad))
        {
            return;
        }

        JsonData jd = JsonMapper.ToObject(new JsonReader(this.jump_pad));
        if (jd.Keys.Contains("delta"))
        {
            string[] _delta = ((string)jd["delta"]).Split(new char[] { ',' });
            float.TryParse(_delta[0], out jpp.delta.x);
            float.TryParse(_delta[1], out jpp.delta.y);
            float.TryParse(_delta[2], out jpp.delta.z);
        }
        if (jd.Keys.Contains("height"))
        {
            float.TryParse((string)jd["height"], out jpp.height);
        }
        if (jd.Keys.Contains("duration"))
        {
            float.TryParse((string)jd["duration"], out jpp.duration);
        }
    }
}
