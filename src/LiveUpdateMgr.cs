/*
 * Prepares game resources on the device before ResourceMgr starts. On the first run for the
 * current version, it copies a zip archive from streaming assets into persistent storage and
 * extracts it entry by entry while advancing a progress bar. It then sets a per-version
 * PlayerPrefs flag. On later runs, it downloads a remote manifest of bundle names and md5 values,
 * compares it with the manifest saved by the previous run, and downloads only bundles that are new
 * or changed. Both paths end in OnUpdateResourceFinish, which sets the finished flag, initializes
 * ResourceMgr and invokes the callback given to DoUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class LiveUpdateMgr : Singleton<LiveUpdateMgr>
{
    private const string AndroidResUrl = "https://res.example/sw_res/latest/Android/";
    private const string IOSResUrl = "https://res.example/sw_res/latest/iOS/";
    private const string BundleMd5FileName = "VersionMD5.a";

    /// <summary>
    /// Only the manifest-comparison branch of CheckResourceUpdate sets this, so FindMd5Data
    /// dereferences null after an extraction-only run.
    /// </summary>
    private ConfigBundleMd5Data _bundleMd5Data;
    /// <summary>
    /// On a first install this becomes the manifest's own content list rather than a copy;
    /// otherwise it is cleared and refilled.
    /// </summary>
    private List<BundleMd5Data> _bundleMd5DataToDownload = new List<BundleMd5Data>();
    private Action _onUpdateFinished;
    private bool _isUpdateFinished;

    public LiveUpdateMgr()
    {

    }

    public bool IsUpdateFinished
    {
        get { return _isUpdateFinished; }
    }

    public BundleMd5Data FindMd5Data(string bundleName)
    {
        // Linear search by exact name; returns null when nothing matches.
        return _bundleMd5Data.content.Find(bundleData => bundleData.bundleName == bundleName);
    }

    public void DoUpdate(Action onUpdateFinished)
    {
        _onUpdateFinished = onUpdateFinished;
        // DoUpdate returns before any work is done; completion is reported only through the stored
        // callback.
        Framework.Instance.StartCoroutine(CheckResourceUpdate());
    }

    private void OnUpdateResourceError(string errorMsg)
    {
        Logger.Error(errorMsg);
        // With the saved manifest gone, the next launch treats every remote bundle as changed and
        // downloads all of them.
        DeleteMd5File();
        Framework.Instance.StopAllCoroutine();
        MessageBox.Open("提 示", "资源初始化失败！", MessageBox.Mode.Ok, args =>
        {
            Application.Quit();
        }, null, null);
    }

    private void OnUpdateResourceFinish()
    {
        _isUpdateFinished = true;
        Singleton<ResourceMgr>.Instance.Init();
        if (this._onUpdateFinished != null)
        {
            this._onUpdateFinished();
        }
        LoadingWindow.LoginPanel.Instance.ShowTip(" ");
    }

	private IEnumerator CheckResourceUpdate()
	{
		// The key is the version string, so a new version value forces extraction again; an unset
		// key reads as 0 and also selects extraction.
		if (PlayerPrefs.GetInt( GameDefine.GetVersion()) != 1) {
			
			LoadingWindow.LoginPanel.Instance.ShowTip( "正在解压资源中，请您稍等.");

			string srcFilename = "data.zip";
			// The archive is written to persistent storage so ZipInputStream can read it through a
			// FileStream.
			string destFilename = Application.persistentDataPath + "/" + srcFilename;
			byte[] bytes = null;

			string srcPath = PathUtils.StreamingAssetsPath + srcFilename;
			WWW www = new WWW(srcPath);
			yield return www;

			if( !string.IsNullOrEmpty( www.error)){
				OnUpdateResourceError( www.error);
				yield break;
			}

			bytes = www.bytes;

			if( bytes != null)
			{
				using( FileStream fs = new FileStream(destFilename, FileMode.Create, FileAccess.Write))
				{
					fs.Write(bytes, 0, bytes.Length);
					fs.Close();
				}
				LoadingWindow.LoginPanel.Instance.ShowProgressBar(true);
				yield return new WaitForEndOfFrame();
				string dir = Application.persistentDataPath + "/";
				
				if(  !Directory.Exists(dir)){
					Directory.CreateDirectory(dir);
				}
						
				long fileSize = 0;
				// Counts uncompressed bytes, while fileSize is the compressed archive length, so
				// their ratio can exceed 1.
				long unpackSize = 0; // 累计的解压大小
				FileStream fileStreamIn = File.OpenRead(destFilename);
				fileSize = fileStreamIn.Length;
				
				ZipInputStream s = new ZipInputStream(fileStreamIn);
				ZipEntry theEntry;
				
				while((theEntry = s.GetNextEntry()) != null)
				{
					// Entries whose resolved path falls outside the target folder are skipped, not
					// extracted.
					if (!IsInsideFolder(dir, dir + theEntry.Name))
						continue;

					string directoryName = Path.GetDirectoryName(theEntry.Name);
					string fileName      = Path.GetFileName(theEntry.Name);
					if(directoryName != string.Empty)
						Directory.CreateDirectory(dir + directoryName);
					
					if(fileName != string.Empty)
					{
						FileStream streamWriter = File.Create(dir + theEntry.Name);
						
						int    size = 2048;
						byte[] data = new byte[2048];
						int entrySize = 0; // 单个文件大小
						while(true)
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
						// Extraction drives at most 80% of the bar. For example, 250,000 bytes
						// unpacked from a 1,000,000 byte archive gives 0.2.
						LoadingWindow.LoginPanel.Instance.SetProgressBar(0.8f * unpackSize / fileSize);
						yield return new WaitForEndOfFrame();
					}
				}

				s.Close();

				// The flag is set only after every entry is written, so an interrupted extraction
				// repeats on the next launch.
				PlayerPrefs.SetInt( GameDefine.GetVersion(), 1);
				yield return new WaitForEndOfFrame();
				File.Delete(destFilename);
				yield return new WaitForEndOfFrame();
				OnUpdateResourceFinish();
			}
		} else {
			//检查版本
			_isUpdateFinished = false;
			LoadingWindow.LoginPanel.Instance.ShowTip("检测是否需要更新资源...");

			string url = null;
			
			WWW www = null;
			
			//获取对比下载清单
			url = GetDownloadUrl(BundleMd5FileName);
			www = new WWW(url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				OnUpdateResourceError(www.error);
				yield break;
			}
			
			string localMd5FilePath = Path.Combine(Application.persistentDataPath, BundleMd5FileName);
			byte[] localMd5Bytes = null;
			if (File.Exists(localMd5FilePath))
			{
				localMd5Bytes = File.ReadAllBytes(localMd5FilePath);
				// The local manifest is removed at once and rewritten only after all downloads, so
				// a run that stops early leaves no manifest and the next run fetches everything.
				File.Delete(localMd5FilePath);
			}
			byte[] remoteMd5Bytes = www.bytes;
			_bundleMd5Data = www.assetBundle.mainAsset as ConfigBundleMd5Data;
			
			// Unload(false) frees the bundle but keeps the already loaded manifest asset usable.
			www.assetBundle.Unload(false);
			www.Dispose();
			www = null;
			if (_bundleMd5Data != null)
			{
				if (localMd5Bytes == null)//第一次安装，直接使用所有服务器资源 md5
				{
					_bundleMd5DataToDownload = _bundleMd5Data.content;
				}
				else
				{
					_bundleMd5DataToDownload.Clear();
					AssetBundle localMd5Bundle = AssetBundle.CreateFromMemoryImmediate(localMd5Bytes);
					ConfigBundleMd5Data localMd5Config = localMd5Bundle.mainAsset as ConfigBundleMd5Data;
					//location data to download
					foreach (BundleMd5Data bmd in _bundleMd5Data.content)
					{
						BundleMd5Data localBmd = localMd5Config.content.Find(md5Data => md5Data.bundleName == bmd.bundleName);
						// A bundle is queued when it is absent locally or its md5 differs; bundles
						// that exist only locally are neither queued nor deleted.
						if (localBmd == null || localBmd.md5 != bmd.md5)
						{
							_bundleMd5DataToDownload.Add(bmd);
						}
					}
				}
				
				//download
				if (_bundleMd5DataToDownload.Count > 0)
				{
					foreach (BundleMd5Data bvd in _bundleMd5DataToDownload)
					{
						// An empty name, or one that resolves outside persistent storage, aborts
						// the whole update.
						if (string.IsNullOrEmpty(bvd.bundleName) ||
							!IsInsideFolder(Application.persistentDataPath, Path.Combine(Application.persistentDataPath, bvd.bundleName)))
						{
							OnUpdateResourceError("Invalid bundle name: " + bvd.bundleName);
							yield break;
						}
						url = GetDownloadUrl(bvd.bundleName);
						LoadingWindow.LoginPanel.Instance.ShowTip("正在更新资源:" + bvd.bundleName);
						www = new WWW(url);
						yield return www;
						if (!string.IsNullOrEmpty(www.error))
						{
							OnUpdateResourceError(www.error);
						}
						else
						{
							//保存
							var bs = www.bytes;
							string bundlePath = Path.Combine(Application.persistentDataPath, bvd.bundleName);
							if (File.Exists(bundlePath))
							{
								File.Delete(bundlePath);
							}
							File.WriteAllBytes(bundlePath, bs);
						}
						
						www.Dispose();
						www = null;	
					}
				}
				
				LoadingWindow.LoginPanel.Instance.ShowProgressBar(true);
				
				yield return new WaitForEndOfFrame();
				
				// The raw remote bytes become the local manifest that the next run compares
				// against.
				File.WriteAllBytes(localMd5FilePath, remoteMd5Bytes);
				OnUpdateResourceFinish();
			}
		}
	}

	public string GetDownloadUrl(string bundleName)
    {
        string downloadUrl = null;
        // Any platform other than iPhone uses the Android base address.
        downloadUrl = Application.platform == RuntimePlatform.IPhonePlayer ? IOSResUrl : AndroidResUrl;
        if (downloadUrl != null)
            return downloadUrl + bundleName;
        else
            return AndroidResUrl + bundleName;
    }

    private static bool IsInsideFolder(string baseDir, string path)
    {
        // The trailing separator keeps a sibling such as "/data2" from matching the root "/data".
        // The comparison is ordinal and case-sensitive.
        string root = Path.GetFullPath(baseDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    public void DeleteMd5File()
    {
        string filePath = Path.Combine(Application.persistentDataPath, BundleMd5FileName);
        if (File.Exists(filePath))
            File.Delete(filePath);
    }
}
