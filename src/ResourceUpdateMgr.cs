/*
 * Brings the locally stored asset bundles up to the versions published on the server before the
 * game continues. DoUpdate stores a completion callback and starts a coroutine chain. First,
 * unpackResources extracts a zip shipped in streaming assets when the saved version preference is
 * behind the built-in resource version. Next, checkResourceUpdate reads a JSON status document and
 * chooses between maintenance, no update and an update. updateResources downloads the server's MD5
 * list, compares it with the local copy and asks the user to confirm, then download fetches the
 * changed bundles. Successful paths end in OnUpdateResourceFinish, while errors show a dialog that
 * quits the application.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResourceUpdateMgr : Singleton<ResourceUpdateMgr>
{
    /// <summary>
    /// Name of the MD5 list on the server and of its copy under the asset root; the local copy
    /// records the bundle hashes from the last completed download.
    /// </summary>
    static readonly string BundleMd5FileName = "VersionMD5.a";

    /// <summary>
    /// Server MD5 list, set by updateResources; FindMd5Data dereferences it, so calling that before
    /// the list is loaded throws a NullReferenceException.
    /// </summary>
    ConfigBundleMd5Data _bundleMd5Data;
    System.Action _onUpdateFinished;
    /// <summary>
    /// Bundles whose server MD5 is missing or different locally; filled by updateResources, then
    /// read and cleared by download.
    /// </summary>
    List<BundleMd5Data> _bundleMd5DataToDownload = new List<BundleMd5Data>();
    /// <summary>
    /// Raw bytes of the server MD5 list, kept until every bundle has downloaded so the local list
    /// is only replaced after a full update; an interrupted run leaves the old list, and the same
    /// bundles are compared again next time.
    /// </summary>
    byte[] _serverMd5Bytes;

    /// <summary>
    /// Linear search by exact bundle name over the server list; returns null when no entry matches.
    /// </summary>
    public BundleMd5Data FindMd5Data(string bundleName)
    {
        return _bundleMd5Data.content.Find((bundleData) =>
            {
                return bundleData.bundleName == bundleName;
            });
    }

    /// <summary>
    /// Replaces any earlier callback, so only the most recent caller is notified.
    /// </summary>
    public void DoUpdate(System.Action onUpdateFinished)
    {
        _onUpdateFinished = onUpdateFinished;
        CheckResourceUpdate();
    }

    /// <summary>
    /// The bundle name is appended unchanged, so names with subfolders map to matching CDN paths.
    /// </summary>
    public string GetDownloadUrl(string bundleName)
    {
        return string.Format("https://cdn.example/sw_res/latest/Android/{0}", bundleName);
    }

    /// <summary>
    /// Logs the technical error and shows the user message with a single OK that quits; the final
    /// callback passed to MessageBox.Open reopens the same dialog with an empty error text, so this
    /// path never resumes the update.
    /// </summary>
    void OnUpdateResourceError(string msg, string errorMsg)
    {
        Logger.Error(errorMsg);

        MessageBox.Open("提 示", msg, MessageBox.Mode.Ok, new System.Action<Array>((Array args) =>
        {
            Application.Quit();
        }),
        null, () =>
        {
            OnUpdateResourceError(msg, string.Empty);
        });
    }

    /// <summary>
    /// Both paths are made absolute, and the root gets exactly one trailing separator so "/a/root"
    /// does not match "/a/root2/x"; an empty root means the current directory. Example: root
    /// "/a/root" with path "/a/root/../x" resolves to "/a/x", which lacks the prefix "/a/root/", so
    /// false. The comparison is ordinal and case-sensitive.
    /// </summary>
    private static bool IsPathUnderRoot(string root, string path)
    {
        string fullRoot = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(fullRoot, StringComparison.Ordinal);
    }

    /// <summary>
    /// Reloads the resource configuration from the files now on disk, shows the resulting version,
    /// then runs the stored callback if one was given.
    /// </summary>
    void OnUpdateResourceFinish()
    {
        Singleton<AssetMgr>.Instance.InitResourceCfg();
        LoadingWindow.LoginPanel.Instance.ShowVersionInfo(AssetMgr.Instance.ResourceVersion);

        if (_onUpdateFinished != null)
            _onUpdateFinished();
    }

    void CheckResourceUpdate()
    {
        CoroutineProvider.Instance.StartCoroutine(unpackResources());
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when the key is missing, so a first launch unpacks whenever the
    /// built-in ResourceVersion is above 0.
    /// </summary>
    private IEnumerator unpackResources()
    {
        if (PlayerPrefs.GetInt("ResourceVersionPref") < AssetMgr.Instance.ResourceVersion)
        {
            LoadingWindow.LoginPanel.Instance.ShowTip("正在解压资源中，请您稍等.");

            string srcFilename = "data.zip";
            string destFilename = string.Format("{0:s}/{1:s}", PathUtils.AssetRoot, srcFilename);
            string srcPath = PathUtils.StreamingAssetsPath + srcFilename;
            // Streaming assets are read through WWW; the bytes are then written to an ordinary
            // file so SharpZipLib can read them from a FileStream.
            WWW www = new WWW(srcPath);
            yield return www;           
            byte[] bytes = www.bytes;

            if (!string.IsNullOrEmpty(www.error) || bytes == null)
            {
                OnUpdateResourceError("解压资源失败...", www.error);

                yield break;
            }
            
            Directory.CreateDirectory(PathUtils.AssetRoot);
            using (FileStream writeStream = new FileStream(destFilename, FileMode.Create, FileAccess.Write))
            {
                writeStream.Write(bytes, 0, bytes.Length);
                writeStream.Close();
            }

            LoadingWindow.LoginPanel.Instance.ShowProgressBar(true);
            yield return new WaitForEndOfFrame();

            string dir = string.Format("{0:s}/", PathUtils.AssetRoot);

            //创建文件夹
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Progress is 0.95 times the unpacked bytes divided by the zip file's length; for
            // example, 3 MB unpacked from a 10 MB file gives 0.285.
            long fileSize = 0L;
            long unpackSize = 0L;
            FileStream readStream = File.OpenRead(destFilename);
            fileSize = readStream.Length;
           
            ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(readStream);

            long lastSize = 0L;

            ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
            while ((theEntry = s.GetNextEntry()) != null)
            {
                // Entries whose names resolve outside the asset folder are logged and skipped; the
                // next GetNextEntry call moves past their data.
                if (!IsPathUnderRoot(dir, dir + theEntry.Name))
                {
                    Logger.Error("Zip entry outside asset root: " + theEntry.Name);
                    continue;
                }
                string directoryName = Path.GetDirectoryName(theEntry.Name);
                string fileName = Path.GetFileName(theEntry.Name);

                // Directory entries have an empty file name, so they only create folders; file
                // entries also ensure their parent folder exists.
                if (directoryName != string.Empty)
                {
                    Directory.CreateDirectory(dir + directoryName);
                }

                if (fileName != string.Empty)
                {
                    FileStream streamWriter = File.Create(dir + theEntry.Name);

                    int size = 2048;
                    byte[] data = new byte[2048];

                    int entrySize = 0;
                    // Copies the current entry in 2048-byte chunks until Read returns 0, which
                    // marks the end of that entry.
                    while (true)
                    {
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                            entrySize += size;
                        }
                        else
                        {
                            break;
                        }
                    }
                    streamWriter.Close();

                    unpackSize += entrySize;
                    int mb = 1024 * 1024;
                    // The bar is updated and a frame yielded only after more than 1 MiB has been
                    // unpacked since the last update, which limits UI refreshes on large archives.
                    if (unpackSize - lastSize > mb)
                    {
                        lastSize = unpackSize;
                        LoadingWindow.LoginPanel.Instance.SetProgressBar((0.95f * unpackSize) / fileSize);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
            s.Close();

            // The version is saved only after extraction completes, so an interrupted unpack runs
            // again on the next launch.
            PlayerPrefs.SetInt("ResourceVersionPref", AssetMgr.Instance.ResourceVersion);

            yield return new WaitForEndOfFrame();

            // Removes the temporary zip copy now that its contents are on disk.
            File.Delete(destFilename);
            www.Dispose();
            www = null;
        }

        // Runs whether or not unpacking happened, so the server check always follows.
        yield return CoroutineProvider.Instance.StartCoroutine(checkResourceUpdate());
    }

    private IEnumerator checkResourceUpdate()
    {
        LoadingWindow.LoginPanel.Instance.ShowTip("检测是否需要更新资源...");

        string url = "http://203.0.113.10/sw/info.json";

        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            OnUpdateResourceError("下载游戏更新信息失败，请检查网络是否连接正常...", www.error);

            yield break;
        }
       
        string jsonTxt = www.text;
        Logger.Debug("jsonTxt: {0}", jsonTxt);
        JsonData jsonData = JsonMapper.ToObject(new JsonReader(jsonTxt));

        JsonData gameInfo = null;

        // Only the "Android" section is read; a game_server_stat of 0 means the server is open and
        // 1 means maintenance.
        gameInfo = jsonData["Android"];

        int serverState = (int)gameInfo["game_server_stat"];
        if (serverState == 0)
        {
            int baseResVerion = (int)gameInfo["base_res_version"];
            Logger.Debug("baseResVersion: {0}", baseResVerion);

            // The update runs as a separate coroutine that is not awaited; this coroutine goes on
            // to dispose its request and end.
            if (AssetMgr.Instance.ResourceVersion < baseResVerion)
            {
                //资源版本小于数据库版本，需要下载资源
                Logger.Debug("需要更新资源。。。");
                CoroutineProvider.Instance.StartCoroutine(updateResources());
            }
            else
            {
                Logger.Debug("不需要更新资源。。。");
                LoadingWindow.LoginPanel.Instance.ShowProgressBar(true);
                yield return new WaitForEndOfFrame();

                OnUpdateResourceFinish();
            }
        }
        else if (serverState == 1)
        {
            // 停服维护中
            int maintainTimestamp = (int)gameInfo["game_server_maintain_timestamp"];
            // The message shows only the hour of the maintenance timestamp, and its OK button
            // quits the application.
            DateTime dt = Utils.ConvertIntToDateTime(maintainTimestamp);
            MessageBox.Open("提 示", string.Format("服务器正在停服维护中，请稍后登录 ~{0}:00", dt.Hour), MessageBox.Mode.Ok, new System.Action<Array>((Array args) =>
            {
                Application.Quit();
            }), null, null);
        }
        
        www.Dispose();
        www = null;
    }

    private IEnumerator updateResources()
    {
        // compare md5
        string url = null;
        WWW www = null;

        url = GetDownloadUrl(BundleMd5FileName);
        www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            OnUpdateResourceError("下载游戏更新资源列表失败，请检测网络是否连接正常...", www.error);

            yield break;
        }

        _serverMd5Bytes = www.bytes;
        // The MD5 list is an asset bundle whose main asset is a ConfigBundleMd5Data; Unload(false)
        // frees the bundle but keeps the loaded object usable.
        _bundleMd5Data = www.assetBundle.mainAsset as ConfigBundleMd5Data;
        www.assetBundle.Unload(false);

        www.Dispose();
        www = null;

        if (_bundleMd5Data != null)
        {
            string localMd5FilePath = Path.Combine(PathUtils.AssetRoot, BundleMd5FileName);

            byte[] localMd5Bytes = null;
            if (File.Exists(localMd5FilePath))
            {
                localMd5Bytes = File.ReadAllBytes(localMd5FilePath);
            }

            float sizeOfBundlesToDownload = 0f;

            // With no local list, every server bundle is queued and all of their sizes are summed.
            if (localMd5Bytes == null)
            {
                _bundleMd5DataToDownload = new List<BundleMd5Data>(_bundleMd5Data.content);
                for (int i = 0; i < _bundleMd5DataToDownload.Count; ++i)
                    sizeOfBundlesToDownload += (float)_bundleMd5DataToDownload[i].size;
            }
            else
            {
                _bundleMd5DataToDownload.Clear();
                AssetBundle localMd5Bundle = AssetBundle.CreateFromMemoryImmediate(localMd5Bytes);
                ConfigBundleMd5Data localMd5Config = localMd5Bundle.mainAsset as ConfigBundleMd5Data;
               
                // A bundle is queued when it is absent from the local list or its MD5 differs;
                // bundles listed only locally are ignored. Example: server A:x, B:y and local A:x,
                // B:z queue only B.
                for (int i = 0; i < _bundleMd5Data.content.Count; ++i)
                {
                    BundleMd5Data bmd = _bundleMd5Data.content[i];
                    BundleMd5Data localBmd = localMd5Config.content.Find((md5Data) =>
                    {
                        return md5Data.bundleName == bmd.bundleName;
                    });

                    if (localBmd == null || localBmd.md5 != bmd.md5)
                    {
                        _bundleMd5DataToDownload.Add(bmd);

                        sizeOfBundlesToDownload += (float)bmd.size;
                    }
                }
            }
            
            // Sizes are in bytes and shown in KB below 1 MiB, otherwise in MB, each to one
            // decimal: 512000 bytes shows 500.0Kb, and 3145728 shows 3.0Mb.
            if (_bundleMd5DataToDownload.Count > 0)
            {
                string updateMsg = null;                

                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    //WIFI
                    if (sizeOfBundlesToDownload < 1024 * 1024)
                    {
                        updateMsg = string.Format("有新的资源需要更新，资源大小为{0:f1}Kb", (float)sizeOfBundlesToDownload / 1024);
                    }
                    else
                    {
                        updateMsg = string.Format("有新的资源需要更新，资源大小为{0:f1}Mb", (float)sizeOfBundlesToDownload / 1024 / 1024);
                    }

                    // OK starts the download; the cancel callback skips the update and finishes
                    // with the files already on disk.
                    MessageBox.Open("提 示", updateMsg, MessageBox.Mode.OkCancel, (Array args) =>
                    {
                        CoroutineProvider.Instance.StartCoroutine(download());
                    }, null, () =>
                    {
                        LoadingWindow.LoginPanel.Instance.ShowProgressBar(true);
                        OnUpdateResourceFinish();
                    });
                }
                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    //3G or 2G
                    if (sizeOfBundlesToDownload < 1024 * 1024)
                    {
                        updateMsg = string.Format("当前为非WIFI网络，资源大小为{0:f1}Kb", (float)sizeOfBundlesToDownload / 1024);
                    }
                    else
                    {
                        updateMsg = string.Format("当前为非WIFI网络，资源大小为{0:f1}Mb", (float)sizeOfBundlesToDownload / 1024 / 1024);
                    }

                    MessageBox.Open("提 示", updateMsg, MessageBox.Mode.OkCancel, (Array args) =>
                    {
                        CoroutineProvider.Instance.StartCoroutine(download());
                    }, null, () =>
                    {
                        LoadingWindow.LoginPanel.Instance.ShowProgressBar(true);
                        OnUpdateResourceFinish();
                    });
                }
            }
            else
            {
                LoadingWindow.LoginPanel.Instance.ShowProgressBar(true);
                OnUpdateResourceFinish();
            }
        }
    }

    /// <summary>
    /// Must run after updateResources has filled the queue and _serverMd5Bytes; progress counts
    /// bundles, not bytes, so after 2 of 4 the bar reads 0.5.
    /// </summary>
    private IEnumerator download()
    {
        LoadingWindow.LoginPanel.Instance.ShowProgressBar(true);
        LoadingWindow.LoginPanel.Instance.SetProgressBar(0.0f);

        string localMd5FilePath = Path.Combine(PathUtils.AssetRoot, BundleMd5FileName);

        for (int i = 0; i < _bundleMd5DataToDownload.Count; ++i)
        {
            BundleMd5Data bvd = _bundleMd5DataToDownload[i];

            string bundlePath = Path.Combine(PathUtils.AssetRoot, bvd.bundleName);
            // A bundle name that resolves outside the asset root, such as "../x", aborts the whole
            // update through the error dialog before anything is fetched.
            if (!IsPathUnderRoot(PathUtils.AssetRoot, bundlePath))
            {
                OnUpdateResourceError("下载更新失败，请检查网络是否通畅后重试", "Bundle path outside asset root: " + bvd.bundleName);

                yield break;
            }

            string url = GetDownloadUrl(bvd.bundleName);
            string assetName = Path.GetFileNameWithoutExtension(bvd.bundleName);

            LoadingWindow.LoginPanel.Instance.ShowTip(string.Format("正在更新资源:{0}", assetName));

            WWW www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                OnUpdateResourceError("下载更新失败，请检查网络是否通畅后重试", www.error);

                yield break;
            }

            float progress = (float)(i + 1) / _bundleMd5DataToDownload.Count;
            LoadingWindow.LoginPanel.Instance.SetProgressBar(progress);
            LoadingWindow.LoginPanel.Instance.SetProgressPercentage(progress);

            byte[] bs = www.bytes;

            // Any existing bundle file is deleted before the new bytes are written.
            if (File.Exists(bundlePath))
                File.Delete(bundlePath);

            File.WriteAllBytes(bundlePath, bs);

            www.Dispose();
            www = null;
        }

        // The server list is written only after every bundle succeeded, making it the new local
        // baseline; the saved bytes and queue are then cleared.
        File.WriteAllBytes(localMd5FilePath, _serverMd5Bytes);
        _serverMd5Bytes = null;
        _bundleMd5DataToDownload.Clear();

        OnUpdateResourceFinish();
    }
}
