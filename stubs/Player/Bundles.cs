// Player stand-in: what a Unity build makes of the game's data. The bundles go into data.zip in the
// player's StreamingAssets, with VersionMD5.a listing each bundle's MD5 and size; the scenes and the
// built-in resources are copied beside it. The server stand-in serves the same VersionMD5.a.
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using LitJson;

public static class Bundles
{
    public const string Md5FileName = "VersionMD5.a";

    /// <summary>VersionMD5.a for the bundles of a folder: a ConfigBundleMd5Data asset.</summary>
    public static string VersionMd5(string bundleDir)
    {
        JsonData content = new JsonData();
        content.SetJsonType(JsonType.Array);
        string[] files = Directory.GetFiles(bundleDir, "*.a");
        System.Array.Sort(files, System.StringComparer.Ordinal);
        foreach (string file in files)
        {
            if (Path.GetFileName(file) == Md5FileName) continue;
            byte[] bytes = File.ReadAllBytes(file);
            JsonData entry = new JsonData();
            entry["bundleName"] = Path.GetFileName(file);
            entry["md5"] = System.Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
            entry["size"] = bytes.Length;
            content.Add(entry);
        }
        JsonData asset = new JsonData();
        asset["type"] = "ConfigBundleMd5Data";
        asset["name"] = "VersionMD5";
        asset["fields"] = new JsonData();
        asset["fields"]["content"] = content;
        return asset.ToJson();
    }

    public static void Pack(string assetsDir, string dataDir)
    {
        string bundles = Path.Combine(assetsDir, "Bundles");
        Directory.CreateDirectory(Path.Combine(dataDir, "assets"));
        string zip = Path.Combine(dataDir, "assets", "data.zip");
        File.Delete(zip);
        using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            foreach (string file in Directory.GetFiles(bundles, "*.a"))
                archive.CreateEntryFromFile(file, Path.GetFileName(file));
            using (StreamWriter w = new StreamWriter(archive.CreateEntry(Md5FileName).Open()))
                w.Write(VersionMd5(bundles));
        }
        foreach (string folder in new[] { "Scenes", "Resources" })
        {
            string src = Path.Combine(assetsDir, folder);
            if (!Directory.Exists(src)) continue;
            foreach (string file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
            {
                string dest = Path.Combine(dataDir, folder, Path.GetRelativePath(src, file));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(file, dest, true);
            }
        }
    }
}
