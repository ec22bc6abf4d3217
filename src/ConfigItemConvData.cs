/*
 * Turns the infos strings into positions. GetConvPosList returns one Vector3 per entry, in the
 * same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigItemConvData : ConfigBase {

    public int id;
    public int item_id;
    public string[] infos;
    public float scale;

    public List<Vector3> GetConvPosList()
    {
        List<Vector3> ret = new List<Vector3>();

        for (int i=0; i<infos.Length; ++i)
        {
            // Each entry must have at least three comma-separated parts. For example, "1.5,0,-2"
            // gives (1.5, 0, -2), and a part that fails to parse becomes 0.
            string[] onepos = infos[i].Split(new char[] { ',' });
            Vector3 v3pos = new Vector3();
            float.TryParse(onepos[0], out v3pos.x);
            float.TryParse(onepos[1], out v3pos.y);
            float.TryParse(onepos[2], out v3pos.z);

            ret.Add(v3pos);
        }

        return ret;
    }
}
