/*
 * Collects stateless helpers: byte swapping for big-endian frames, null-tolerant lookups of
 * objects and components, prefab instancing that keeps local placement, particle control, random
 * helpers over UnityEngine.Random, and time and text formatting. Most methods are thin wrappers,
 * so their behaviour is that of the Unity or .NET call they make, plus the null checks added here.
 * The time helpers share one UTC epoch field, count seconds or milliseconds from it, and convert
 * to local time only at the edges. The two nested classes hold state of their own: a shuffle bag
 * and a mutable box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 工具函数: lookups, instancing, effects, random numbers, time and text helpers shared by the game.
/// </summary>
public static class Utils
{
    public delegate void VoidHandle();

    // ------------------ byte order (network frames are big-endian) -----------------------
    public static ushort Reverse(ushort value)
    {
        // Example: 0x1234 is promoted to int, giving 0x12 | 0x123400 = 0x123412, and the ushort
        // cast keeps 0x3412.
        return (ushort)((value >> 8) | (value << 8));
    }

    public static uint Reverse(uint value)
    {
        // Example: 0x11223344 becomes 0x44332211. Each mask moves one byte to its mirrored place,
        // and applying the method twice gives back the input.
        return (value >> 24) | ((value >> 8) & 0xff00u) | ((value << 8) & 0xff0000u) | (value << 24);
    }

    // ------------------ lookups -----------------------
    public static GameObject Find(string path)
    {
        // UnityEngine's GameObject.Find returns only active objects.
        return GameObject.Find(path);
    }

    public static T Find<T>(string path) where T : Component
    {
        // Returns null both when the object is absent and when it lacks the component.
        GameObject go = GameObject.Find(path);
        return go == null ? null : go.GetComponent<T>();
    }

    public static GameObject Find(GameObject root, string path)
    {
        if (root == null)
            return null;
        // Transform.Find looks up a path relative to root and also finds inactive children.
        Transform t = root.transform.Find(path);
        return t == null ? null : t.gameObject;
    }

    public static T Find<T>(GameObject root, string path) where T : Component
    {
        GameObject go = Find(root, path);
        return go == null ? null : go.GetComponent<T>();
    }

    /// <summary>
    /// A path below root (e.g. "Status/Tips"), else an object of that name anywhere in the subtree,
    /// depth first.
    /// </summary>
    public static Transform Find(Transform root, string name)
    {
        if (root == null)
            return null;
        // The path lookup runs first, so a direct child or a path such as "Status/Tips" wins. Only
        // if that fails does the depth-first pass run. Example: with root/A/X and root/B/X, the
        // search returns A's X, because A comes first in child order.
        Transform path = root.Find(name);
        if (path != null)
            return path;
        foreach (Transform child in root)
        {
            if (child.name == name)
                return child;
            Transform found = Find(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    public static T Find<T>(Transform root, string path) where T : Component
    {
        // Uses the path lookup only, not the deep name search of Find(Transform, string).
        return root == null ? null : Find<T>(root.gameObject, path);
    }

    public static T FindComponentInThisOrChildren<T>(Transform root) where T : Component
    {
        // Checks root itself first, then its children, inactive ones included. root must not be
        // null.
        T c = root.GetComponent<T>();
        return c != null ? c : root.GetComponentInChildren<T>(true);
    }

    /// <summary>
    /// Instances a prefab under parent, keeping the prefab's name and local placement.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, Transform parent)
    {
        // Setting Transform.parent keeps the world pose, so the local position, rotation and scale
        // are copied back from the prefab afterwards. The name is reset because Instantiate adds a
        // clone suffix.
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.parent = parent;
        go.transform.localPosition = prefab.transform.localPosition;
        go.transform.localRotation = prefab.transform.localRotation;
        go.transform.localScale = prefab.transform.localScale;
        return go;
    }

    // ------------------ effects -----------------------
    public static void PlayEffect(GameObject effect, bool play)
    {
        if (effect == null)
            return;
        // Passing true also reaches particle systems on inactive children.
        foreach (ParticleSystem ps in effect.GetComponentsInChildren<ParticleSystem>(true))
        {
            if (play)
                ps.Play();
            else
                ps.Stop();
        }
    }

    public static void PlayEffect(Transform root, string name, bool play)
    {
        // Uses the deep name search. An unknown name does nothing.
        Transform t = Find(root, name);
        if (t != null)
            PlayEffect(t.gameObject, play);
    }

    /// <summary>
    /// Returns the object to its pool after sec seconds.
    /// </summary>
    public static void BindAutoFreePools(GameObject go, float sec)
    {
        if (go == null)
            return;
        // Reuses an existing component, so a repeated call resets the delay instead of adding a
        // second component.
        AutoFreePools afp = go.GetComponent<AutoFreePools>();
        if (afp == null)
            afp = go.AddComponent<AutoFreePools>();
        afp.delayTime = sec;
    }

    public static void SetUITexture(UITexture texture, string name)
    {
        if (texture != null)
            texture.mainTexture = Singleton<AssetMgr>.Instance.LoadTexture(name, false);
    }

    // ------------------ random -----------------------
    public static int Rnd(int min, int max)
    {
        // The int overload of Random.Range excludes max, so Rnd(0, 3) gives 0, 1 or 2.
        return UnityEngine.Random.Range(min, max);
    }

    public static float Rnd(float min, float max)
    {
        // The float overload includes both ends.
        return UnityEngine.Random.Range(min, max);
    }

    public static bool RndBool()
    {
        // Gives 0 or 1 with equal chance, so the result is true half the time.
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    public static void RandomSeed()
    {
        // The cast keeps the low 32 bits of the tick count, which differ between calls made at
        // different moments.
        UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
    }

    public static Vector3 Vibrate(Vector3 center, Vector3 range, float scale)
    {
        // Example: center (0,0,0), range (1,2,0) and scale 0.5 give x in -0.5..0.5, y in -1..1 and
        // z equal to 0.
        return center + new Vector3(Rnd(-range.x, range.x), Rnd(-range.y, range.y), Rnd(-range.z, range.z)) * scale;
    }

    /// <summary>
    /// Hands out the items in a random order, each once per round.
    /// </summary>
    public class RndSequences<T>
    {
        /// <summary>
        /// The params array is kept by reference, and every refill copies from it, so later changes
        /// to that array show up in the next round.
        /// </summary>
        T[] _items;
        List<T> _bag = new List<T>();

        public RndSequences(params T[] items)
        {
            _items = items;
        }

        public T Gen()
        {
            // Refills the bag only once it is empty, so no item repeats within a round. At least
            // one item is needed.
            if (_bag.Count == 0)
                _bag.AddRange(_items);
            // Example: with items A, B and C, three calls return all three in a random order, and
            // the fourth call starts a new round.
            int i = Rnd(0, _bag.Count);
            T item = _bag[i];
            _bag.RemoveAt(i);
            return item;
        }
    }

    /// <summary>
    /// A boxed value, so a dictionary entry can be changed in place.
    /// </summary>
    public class ValueType<T>
    {
        public T Value;

        public static implicit operator T(ValueType<T> v)
        {
            // Unboxing reads Value, so the box being converted must not be null.
            return v.Value;
        }

        public static implicit operator ValueType<T>(T v)
        {
            // Each conversion creates a new box. dict[k] = x therefore replaces the entry's box,
            // while dict[k].Value = x changes the shared box in place.
            return new ValueType<T> { Value = v };
        }
    }

    // ------------------ screen -----------------------
    /// <summary>
    /// Screen position to -1..1 on both axes, the screen centre being 0.
    /// </summary>
    public static Vector3 ScreenPositionNormalized(Vector3 pos)
    {
        // Example: with a width of 800, x = 600 maps to 600 / 800 * 2 - 1 = 0.5. z is always 0.
        return new Vector3(pos.x / Screen.width * 2f - 1f, pos.y / Screen.height * 2f - 1f, 0f);
    }

    // ------------------ time -----------------------
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long UnixNowTicks()
    {
        // Despite the method name, the result is milliseconds since the epoch in UTC.
        return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
    }

    public static int UnixNowTicksInSecond()
    {
        // Integer division drops the remainder, so 1999 ms gives 1 s.
        return (int)(UnixNowTicks() / 1000);
    }

    public static DateTime ConvertIntToDateTime(int timestamp)
    {
        // Adds the seconds in UTC and only then converts to the device's local time.
        return UnixEpoch.AddSeconds(timestamp).ToLocalTime();
    }

    public static int TimestampInSecond(int year, int month, int day, int hour, int minute, int second)
    {
        DateTime local = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local);
        // The inverse of ConvertIntToDateTime for whole seconds: the local fields are converted to
        // UTC before subtracting the epoch.
        return (int)(local.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    [Flags]
    public enum FormatTimeFlags
    {
        Hour = 1,
        Minute = 2,
        Second = 4,
        All = Hour | Minute | Second,
    }

    public static string FormatTime(float seconds, FormatTimeFlags flags)
    {
        // Negative values clamp to 0, and fractions are cut off, so 59.9 gives 59.
        int total = Mathf.Max(0, (int)seconds);
        List<string> parts = new List<string>();
        if ((flags & FormatTimeFlags.Hour) != 0)
            parts.Add((total / 3600).ToString("d2"));
        if ((flags & FormatTimeFlags.Minute) != 0)
            parts.Add(((flags & FormatTimeFlags.Hour) != 0 ? total / 60 % 60 : total / 60).ToString("d2"));
        if ((flags & FormatTimeFlags.Second) != 0)
            parts.Add(((flags & FormatTimeFlags.Minute) != 0 ? total % 60 : total).ToString("d2"));
        // Example: 3725 s with All gives "01:02:05". With no flags set, the result is an empty
        // string.
        return string.Join(":", parts.ToArray());
    }

    /// <summary>
    /// Seconds left as hh:mm:ss.
    /// </summary>
    public static string FormatCdTime(int seconds)
    {
        return FormatTime(seconds, FormatTimeFlags.All);
    }

    /// <summary>
    /// Seconds left as a count of days above a day, of hours above an hour, else of minutes.
    /// </summary>
    public static string FormatCdTime2(int seconds)
    {
        // The thresholds are strict. 90000 gives "1" (days) and 7200 gives "2" (hours). Exactly
        // 3600 falls through to minutes, giving "60", and 61 gives "2" because minutes round up.
        if (seconds > 3600 * 24)
            return (seconds / (3600 * 24)).ToString();
        if (seconds > 3600)
            return (seconds / 3600).ToString();
        return Mathf.CeilToInt(seconds / 60f).ToString();
    }

    // ------------------ text -----------------------
    public static bool IsNullOrWhiteSpace(string s)
    {
        // Trim drops all whitespace, so "  " counts as blank.
        return string.IsNullOrEmpty(s) || s.Trim().Length == 0;
    }

    /// <summary>
    /// Length in double-byte (GBK) text: 1 for an ASCII character, 2 for any other.
    /// </summary>
    public static int GetByteCount(string s)
    {
        int n = 0;
        // A null string counts 0. "a中" gives 1 + 2 = 3.
        foreach (char c in s ?? string.Empty)
            n += c < 0x80 ? 1 : 2;
        return n;
    }
}
