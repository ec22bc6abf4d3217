/*
 * Holds a tip's id, type, caption and content text. Fields only.
 */
using UnityEngine;

public class ConfigTipsData:ConfigBase {
    public int id;
    public int type;
    public string caption;
    public string content;
}
