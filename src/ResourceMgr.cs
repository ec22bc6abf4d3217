/*
 * Loads asset bundles from the persistent data folder, takes each bundle's main asset and unloads
 * the bundle with Unload(false) so the asset outlives it. UI prefabs, textures and audio clips are
 * cached by bundle file name: a type prefix such as "Texture.", "SFX.", "Voices." or "BGM.", then
 * the resource name, then ".a". Characters are loaded fresh on each call. Share.a stays loaded
 * from Init until ClearAll.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class ResourceMgr : Singleton<ResourceMgr>
{
    public const string BundleExtension = ".a";
    private AssetBundle _shareBundle;

    /// <summary>
    /// Only non-null results are cached, so a missing bundle is read from disk again on every call.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> _prefabCache = new Dictionary<string, UnityEngine.Object>();

    public ResourceMgr()
    {

    }

    public void Init()
    {
        if (_shareBundle == null)
        {
            // Repeated calls do nothing once Share.a is loaded; if the file is absent the field
            // stays null and the next call tries again.
            _shareBundle = LoadBundle("Share.a");
        }
    }

    public void Clear()
    {
        // Drops cached assets only; the share bundle stays loaded.
        _prefabCache.Clear();
    }

    public void ClearAll()
    {
        if (_shareBundle != null)
        {
            // Unload(true) also destroys assets already loaded from the share bundle.
            _shareBundle.Unload(true);
            _shareBundle = null;
        }
        _prefabCache.Clear();
    }

    public AssetBundle LoadBundle(string name)
    {
        AssetBundle shareBundle = null;
        // Returns null when the file is absent; otherwise the whole file is read into memory, the
        // bundle is created synchronously, and the caller must unload it.
        string resPath = Application.persistentDataPath + "/" + name;
        if (File.Exists(resPath))
        {
            byte[] bytes = File.ReadAllBytes(resPath);
            shareBundle = AssetBundle.CreateFromMemoryImmediate(bytes);
        }

        return shareBundle;
    }

    public GameObject LoadUI(string resName)
    {
        string fileName = resName + BundleExtension;
        if (_prefabCache.ContainsKey(fileName))
            return _prefabCache[fileName] as GameObject;

        GameObject go = null;
        AssetBundle bundle = LoadBundle(fileName);
        if (bundle != null)
        {
            go = bundle.mainAsset as GameObject;
            if (go != null)
            {
                _prefabCache.Add(fileName, go);
            }
            // Unload(false) frees the bundle but keeps the cached prefab usable.
            bundle.Unload(false);
        }
        return go;
    }

    public Texture LoadTexture(string resName)
    {
        string fileName = "Texture." + resName + BundleExtension;
        if (_prefabCache.ContainsKey(fileName))
            return _prefabCache[fileName] as Texture;

        Texture texture = null;
        AssetBundle bundle = LoadBundle(fileName);
        if (bundle != null)
        {
            texture = bundle.mainAsset as Texture;
            if (texture != null)
            {
                _prefabCache.Add(fileName, texture);
            }
            bundle.Unload(false);
        }
        return texture;
    }

    public GameObject LoadCharacter(string resName, string dependancyResName)
    {
        GameObject go = null;
        // The dependency bundle is loaded first and kept open while resName's bundle yields its
        // main asset, so references into it can resolve. For "Hero" with "Common" this loads
        // Common.a, then Hero.a, and unloads both. A missing dependency file gives null, and equal
        // names load a single bundle.
        AssetBundle bundle = LoadBundle(dependancyResName + BundleExtension);
        if (bundle != null)
        {
            if (resName != dependancyResName)
            {
                AssetBundle resBundle = LoadBundle(resName + BundleExtension);
                if (resBundle != null)
                {
                    go = resBundle.mainAsset as GameObject;
                    resBundle.Unload(false);
                }
            }
            else
            {
                go = bundle.mainAsset as GameObject;
            }
            bundle.Unload(false);
        }
        return go;
    }

    public T LoadCharacter<T>(string resName, string dependancyResName) where T : UnityEngine.Component
    {
        GameObject go = LoadCharacter(resName, dependancyResName);
        if (go != null)
        {
            // Returns the first T on the root object, or null when it has none.
            return go.GetComponent<T>();
        }
        return null;
    }

    public AudioClip LoadSoundClip(string clipName)
    {
        string fileName = "SFX." + clipName + BundleExtension;
        if (_prefabCache.ContainsKey(fileName))
            return _prefabCache[fileName] as AudioClip;

        AudioClip clip = loadAudioClip(fileName);
        if (clip != null)
        {
            _prefabCache.Add(fileName, clip);
        }
        return clip;
    }

    public AudioClip LoadVoiceClip(string clipName)
    {
        string fileName = "Voices." + clipName + BundleExtension;
        if (_prefabCache.ContainsKey(fileName))
            return _prefabCache[fileName] as AudioClip;

        AudioClip clip = loadAudioClip(fileName);
        if (clip != null)
        {
            _prefabCache.Add(fileName, clip);
        }
        return clip;
    }

    public AudioClip LoadMusicClip(string clipName)
    {
        string fileName = "BGM." + clipName + BundleExtension;
        if (_prefabCache.ContainsKey(fileName))
            return _prefabCache[fileName] as AudioClip;

        AudioClip clip = loadAudioClip(fileName);
        if (clip != null)
        {
            _prefabCache.Add(fileName, clip);
        }
        return clip;
    }

    /// <summary>
    /// Does no caching itself; the three clip loaders cache its non-null result under their
    /// prefixed names.
    /// </summary>
    private AudioClip loadAudioClip(string bundleName)
    {
        AudioClip clip = null;
        AssetBundle bundle = LoadBundle(bundleName);
        if (bundle != null)
        {
            clip = bundle.mainAsset as AudioClip;
            bundle.Unload(false);
        }
        return clip;
    }

    private GameObject loadGameObject(string bundleName)
    {
        // Works like LoadUI but takes the full bundle file name, which is also the cache key.
        if (_prefabCache.ContainsKey(bundleName))
            return _prefabCache[bundleName] as GameObject;

        GameObject go = null;
        AssetBundle bundle = LoadBundle(bundleName);
        if (bundle != null)
        {
            go = bundle.mainAsset as GameObject;
            if (go != null)
            {
                _prefabCache.Add(bundleName, go);
            }
            bundle.Unload(false);
        }
        return go;
    }
}
