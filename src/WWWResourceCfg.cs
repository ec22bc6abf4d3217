/*
 * Serializable resource list asset: a version number plus entries with a name, type, size and
 * integer dependency list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WWWResource
{
    public string Name;
    public string Type;
    public int Size;
    public List<int> Depends = new List<int>();
}

public class WWWResourceCfg : ScriptableObject
{
    public int ResourceVersion = 0;
    public List<WWWResource> Content = new List<WWWResource>();
}
