/*
 * Shared path strings: a file URL prefix, a separator, a jar URL into the packaged assets folder,
 * and a settable asset root.
 */
using UnityEngine;

public static class PathUtils
{
    public static readonly string FileHead = "file:///";

    public static readonly string PathSeparator = "/";

    public static readonly string StreamingAssetsPath = "jar:file:///" + Application.dataPath + "!/assets/";

    public static string AssetRoot = Application.persistentDataPath;
}
