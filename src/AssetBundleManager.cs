/*
 * Downloads and loads the current platform's asset bundles at startup. InitRoutine runs IsCheck to
 * find this platform's bundle files missing from the persistent store and to fill m_BundleHashMap.
 * It then runs StartDownload for those files, reads the platform manifest bundle for the full
 * bundle list, and loads each bundle from disk into m_AssetBundles. Files that fail to download or
 * load go into ReDownLoadBundleFiles, and CheckBundleCrashRoutine then deletes them, asks for a
 * restart and halts the routine. GetBundle and IsExist turn a bundle name into its hashed file
 * name through the resource list before looking it up.
 */
using System.IO;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

public class AssetBundleManager : Singleton<AssetBundleManager>
{
	public	const	string	AssetBundlesOutputPath				= "AssetBundles";

	/// <summary>
	/// Sum of the listed sizes of bundle files missing from disk, set by IsCheck; zero makes
	/// InitRoutine skip StartDownload.
	/// </summary>
	private	long			downloadTotalSize					= 0;
	
	public long DownloadTotalSize
	{
		get { return downloadTotalSize; }
	}

    static string	m_FileLoadPrefix = null;
    public static string FileLoadPrefix
	{
		get
		{
            if (string.IsNullOrEmpty (m_FileLoadPrefix))
			{
				OperatingSystem osInfo = Environment.OSVersion;

				PlatformID plat = osInfo.Platform;
				if (plat == PlatformID.MacOSX || plat == PlatformID.Unix)
				{
					m_FileLoadPrefix = "file://";
				}
				else
				{
					m_FileLoadPrefix = "file:///";
				}
			}

			return m_FileLoadPrefix;
		}
	}

	/// <summary>
	/// Keyed by hashed file name rather than bundle name, so every lookup goes through NameToHash.
	/// </summary>
	private	Dictionary<string, AssetBundle>	m_AssetBundles		= new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Full disk paths of files that failed to download or load; InitRoutine clears it and
    /// CheckBundleCrashRoutine acts on it.
    /// </summary>
    List<string> ReDownLoadBundleFiles = new List<string>();
	/// <summary>
	/// Hashed file name to resource path, keeping the first path when two paths share a hash; used
	/// for the progress labels.
	/// </summary>
	Dictionary<string, string> m_BundleHashMap = new Dictionary<string, string>();

    /// <summary>
    /// The first pass adds up the on-disk sizes of all bundles not yet loaded, so progress is
    /// weighted by bytes across every file. For example, with files of 30 and 70 bytes, being
    /// halfway through the second shows (30 + 35) / 100 = 0.65.
    /// </summary>
    IEnumerator InitBundlesRoutine(string[] hashNames , DownLoadSlider _downloadUI)
    {
        int TotalCount = hashNames.Length;
        int LoadCount = 0;

        long TotalSize = 0;
		long LoadingSize = 0;

        _downloadUI.SetState(DownLoadSlider.State.Loading);

		foreach (string hashName in hashNames)
		{
			if (!m_AssetBundles.ContainsKey(hashName))
			{
				string path = string.Format("{0}{1}", AL.PersistentStore.ObjDir, hashName);
				FileInfo info = new FileInfo (path);
				TotalSize += info.Length;
			}
		}

		foreach (string hashName in hashNames)
		{
			if (!m_AssetBundles.ContainsKey(hashName))
			{
				string path = string.Format("{0}{1}", AL.PersistentStore.ObjDir, hashName);
				FileInfo info = new FileInfo (path);
				long currentSize = 0;

				AssetBundleCreateRequest request = LoadAssetBundle(hashName);
				while (!request.isDone)
				{
					yield return null;
                    // The request reports only a 0 to 1 ratio, so the loaded byte count is
                    // estimated from the file length.
                    currentSize = (long)(request.progress * info.Length);

					_downloadUI.UpdateLoadingValue((float)(LoadingSize + currentSize) / (float)TotalSize, m_BundleHashMap[hashName]);
				}

				// A null bundle means the load failed; its path is queued for deletion, and its
				// bytes are not added to LoadingSize.
				if (request.assetBundle == null)
				{
					Debug.LogError ("Load Failed : " + hashName);
                    ReDownLoadBundleFiles.Add(path);
				}
                else
                {
				    LoadingSize += info.Length;

                    m_AssetBundles.Add(hashName, request.assetBundle);
				    LoadCount++;
                }
			}
		}

		yield break;
	}

    /// <summary>
    /// Lets go of the loaded bundles; IsExist answers false for them afterwards.
    /// </summary>
    public void UnloadBundles()
    {
        // Unload(false) releases the bundle data but keeps any assets already loaded from it.
        foreach (AssetBundle bundle in m_AssetBundles.Values)
            bundle.Unload(false);
        m_AssetBundles.Clear();
    }

    public static AssetBundle GetBundle(BundleResourceName resourceName)
    {
        return Singleton<AssetBundleManager>.Instance.GetAssetBundle(resourceName);
    }

    public static bool IsExist(BundleResourceName resourceName)
    {
        return Singleton<AssetBundleManager>.Instance.IsExistBundle(resourceName);
    }

    AssetBundle GetAssetBundle(BundleResourceName resourceName)
    {
        // The dictionary indexer throws when the bundle is not loaded, so callers check IsExist
        // first.
        return m_AssetBundles[NameToHash(resourceName.m_BundleName)];
    }

    bool IsExistBundle(BundleResourceName resourceName)
    {
        return m_AssetBundles.ContainsKey(NameToHash(resourceName.m_BundleName));
    }

	/// <summary>
	/// Takes a plain disk path with no URL prefix, unlike the WWW overload below.
	/// </summary>
	AssetBundleCreateRequest LoadAssetBundle (string bundleName)
	{
        string path = string.Format("{0}{1}", AL.PersistentStore.ObjDir, bundleName);
		return AssetBundle.LoadFromFileAsync (path);
	}

	/// <summary>
	/// WWW needs a URL, hence FileLoadPrefix; on error the plain disk path is queued so that the
	/// file can be deleted.
	/// </summary>
	IEnumerator LoadAssetBundle (string bundleName, Action<AssetBundle> _callback)
	{
        string loadPath = string.Format("{0}{1}{2}", FileLoadPrefix, AL.PersistentStore.ObjDir, bundleName);
		using (WWW www = new WWW(loadPath))
		{
			yield return	www;
			if ( !string.IsNullOrEmpty(www.error) )
			{
				Debug.LogError ("Load Failed : " + loadPath);
                ReDownLoadBundleFiles.Add(string.Format("{0}{1}" , AL.PersistentStore.ObjDir , bundleName));
			}
			else if (_callback != null)
			{
				_callback.Invoke (www.assetBundle);
			}
		}
	}

    List<string> NameToHash(string[] _bundeNames)
    {
        List<string> tempHashNames = new List<string>();
        foreach (string tempBundleName in _bundeNames)
        {
            tempHashNames.Add(NameToHash(tempBundleName));
        }
        return tempHashNames;
    }

    /// <summary>
    /// Resource list keys have the form "bundles/&lt;platform&gt;/&lt;name&gt;" and map to hashed
    /// file names; an unknown name yields string.Empty.
    /// </summary>
    string NameToHash(string _bundleName)
    {
        string tempFileName = string.Format ("bundles/{0}/{1}", GetPlatformName (), _bundleName);
        if (GameResourceManager.Inst.resfiles.Contains(tempFileName))
        {
            return (string)GameResourceManager.Inst.resfiles[tempFileName];
        }
        return string.Empty;
    }

    /// <summary>
    /// Deleting the failed files makes IsCheck treat them as missing, so the next run downloads
    /// them again. The endless yield keeps the caller's InitRoutine from going on after the restart
    /// alert; with no failures the routine ends at once.
    /// </summary>
    IEnumerator CheckBundleCrashRoutine()
    {
        if (ReDownLoadBundleFiles.Count > 0)
        {
            foreach (string file in ReDownLoadBundleFiles)
            {
                File.Delete(file);
            }

            string TITLE_ALARM = NormalSingleton<BuiltInStringTable>.Instance.GetString("TITLE_ALARM");
            string INCOMPLETED_DOWNLOAD_FILES = NormalSingleton<BuiltInStringTable>.Instance.GetString("INCOMPLETED_DOWNLOAD_FILES");
            GameUtil.Alert_GameRestart(TITLE_ALARM, INCOMPLETED_DOWNLOAD_FILES);
            
            while (true)
            {
                yield return null;
            }
        }
    }

    public IEnumerator InitRoutine(DownLoadSlider _downloadUI)
	{
        ReDownLoadBundleFiles.Clear();

        _downloadUI.SetState(DownLoadSlider.State.FileChecking);
        // Must come first: it fills downloadFileNameList and downloadTotalSize for StartDownload,
        // and m_BundleHashMap for the progress labels.
        yield return StartCoroutine(IsCheck());

        if (downloadTotalSize > 0)
        {
            yield return StartCoroutine(StartDownload(_downloadUI));
        }

		AssetBundleManifest		fest	= null;
		string[]				hashNames	= null;

		// Reads the full bundle list from the manifest and converts it to hashed names before
		// Unload(true), which also destroys the manifest object.
		Action<AssetBundle> 	action	=
		assetBundle =>
		{

			if (assetBundle != null)
			{
				fest = assetBundle.LoadAsset<AssetBundleManifest> ("AssetBundleManifest");

                hashNames = NameToHash(fest.GetAllAssetBundles()).ToArray();

				assetBundle.Unload(true);
			}
			else
			{
				ReDownLoadBundleFiles.Add(string.Format("{0}{1}", AL.PersistentStore.ObjDir, NameToHash(GetPlatformName())));
			}
		};

		// The bundle named after the platform holds the AssetBundleManifest.
		yield return StartCoroutine(LoadAssetBundle(NameToHash(GetPlatformName()), action));
        // Download failures and a failed manifest load are both handled here, before
        // InitBundlesRoutine would use a null hashNames.
        yield return StartCoroutine(CheckBundleCrashRoutine());

        yield return StartCoroutine(InitBundlesRoutine(hashNames , _downloadUI));

        yield return StartCoroutine(CheckBundleCrashRoutine());
    }

	public static string GetPlatformName ()
	{
		return GetPlatformForAssetBundles (Application.platform);
	}

    /// <summary>
    /// Other platforms map to null, so IsSafeBundle accepts no resource path there.
    /// </summary>
    private static string GetPlatformForAssetBundles(RuntimePlatform platform)
    {
        switch (platform)
		{
		case RuntimePlatform.Android:
			return "Android";
            
		case RuntimePlatform.IPhonePlayer:
			return "iOS";

        case RuntimePlatform.OSXPlayer:
            return "OSX";

        case RuntimePlatform.WindowsPlayer:
            return "Windows";

		case RuntimePlatform.WebGLPlayer:
			return "WebGL";
		}
		return null;
    }

    bool IsBundle(string _path)
    {
        // "bundles/" is exactly 8 characters, and the length check requires something after it.
        return _path.Length > 8 && _path.Substring(0, 8) == "bundles/";
    }

    /// <summary>
    /// "bundles/Android/ui" passes on Android (three tokens, platform matches),
    /// "bundles/Android/ui.manifest" fails, and "bundles/Android/a/b" fails with four tokens.
    /// </summary>
    bool IsSafeBundle(string _path)
    {
        if (_path.Contains(".manifest") == false && IsBundle(_path))
        {
            string[] tokens = _path.Split('/');
            if (tokens.Length == 3 && tokens[1].Equals(GetPlatformName()))
            {
                return true;
            }
        }

        return false;
    }

    List<string> downloadFileNameList = new List<string>();
    IEnumerator IsCheck()
    {
        Global.Inst.loadState = Global.LoadState.CheckDownload;

        long time = AL.Util.Millis;

        downloadFileNameList.Clear();
        // The keys are copied into a list before the loop walks them.
        List<string> originalFileNameList = GameResourceManager.Inst.resfiles.Keys.Cast<string>().ToList();

        downloadTotalSize = 0;

        foreach (var keyName in originalFileNameList)
        {
            if(IsSafeBundle(keyName))
            {
                string hashNameFileName = (string)GameResourceManager.Inst.resfiles[keyName];
                if(!m_BundleHashMap.ContainsKey(hashNameFileName))
                {
                    m_BundleHashMap.Add(hashNameFileName, keyName);
                }
                if(!downloadFileNameList.Contains(hashNameFileName))
                {
                    downloadFileNameList.Add(hashNameFileName);
                }
            }
        }

        // The second pass keeps only hashed names whose file is absent from ObjDir.
        List<string> tmpDownloadFileNameList = new List<string>(downloadFileNameList);
        downloadFileNameList.Clear();
        for (int i = 0; i < tmpDownloadFileNameList.Count; ++i)
        {
            {
                long millis = AL.Util.Millis;
                // Yields a frame once more than 100 has passed on the AL.Util.Millis clock since
                // the last yield, spreading the file checks across frames.
                if (millis - time > 100)
                {
                    time = millis;
                    yield return null;
                }
            }

            if (!System.IO.File.Exists(AL.PersistentStore.ObjDir + tmpDownloadFileNameList[i]))
            {
                downloadFileNameList.Add(tmpDownloadFileNameList[i]);
            }
        }

        if (downloadFileNameList.Count > 0)
        {
            foreach (var id in downloadFileNameList)
            {
                // Sizes come from the ressizes table, not from the network.
                downloadTotalSize += GameResourceManager.Inst.ressizes[id];
            }

            Debug.Log(Logger.Write("DownLoadCount", downloadFileNameList.Count, downloadTotalSize));
        }
    }

    /// <summary>
    /// Progress is byte-weighted against downloadTotalSize. With a total of 200, a finished 50-byte
    /// file and a 100-byte file halfway done, it shows (50 + 50) / 200 = 0.5.
    /// </summary>
    IEnumerator StartDownload(DownLoadSlider _downloadUI)
    {
        if (downloadFileNameList.Count != 0 && downloadTotalSize > 0)
        {
            int downloadCount = 0;

            long downloadSize = 0;

            _downloadUI.SetState(DownLoadSlider.State.DownLoading);

            for (int i = 0; i < downloadFileNameList.Count; ++i)
            {
                string id = downloadFileNameList[i];

                long size = GameResourceManager.Inst.ressizes[id];
                long currentSize = 0;

                WWW www = AL.PersistentStore.Inst.DownLoadObject(id);

                while (!www.isDone)
                {
                    yield return null;
                    currentSize = (long)(www.progress * size);
                    Debug.LogInfo(currentSize);

                    _downloadUI.UpdateLoadingValue((float)(downloadSize + currentSize) / (float)downloadTotalSize, m_BundleHashMap[id]);
                }

                // A failed download is logged and recorded for the restart, and the file is not written.
                if (www.error != null)
                {
                    Debug.LogError(Logger.Write("AssetBundleManager.StartDownload", "error!", www.error));
                    ReDownLoadBundleFiles.Add(string.Format("{0}{1}", AL.PersistentStore.ObjDir, id));
                }
                else
                {
                    AL.PersistentStore.Inst.WriteFile(id, www.bytes);
                    // The finished count uses the bytes actually received, while the in-flight
                    // estimate uses the listed size.
                    downloadSize += www.bytes.Length;
                }
            }
        }
    }
}
