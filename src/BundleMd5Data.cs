using System;

/// <summary>
/// One bundle's entry in VersionMD5.a: its file name, the MD5 of its bytes and its size in bytes.
/// </summary>
[Serializable]
public class BundleMd5Data
{
    public string bundleName;
    public string md5;
    public long size;
}
