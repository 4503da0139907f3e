using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The asset bundles of the game (Audio, CutSceneAtlas, LevelMapTextures, UnitVisuals...), which
/// the update screen (GameUpdate_Main) puts in the engine's cache, each with the version it was
/// cached with. The list of cached bundles is assetBundleAndVersionDic, kept in
/// AssetBundleAndVersion.txt in the cache folder, one bundle a line: file name, tab, version.
/// A bundle is asked for by its name, the part of its file name before any "_" or "."
/// ("Audio" is "Audio_iPhone.assetbundle").
/// </summary>
public class LoadAssetBundle : MonoBehaviour
{
    const string VersionFileName = "AssetBundleAndVersion.txt";

    private static LoadAssetBundle _instance;

    public static LoadAssetBundle Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SingletonParent.Instance.CreateSingleton(typeof(LoadAssetBundle)) as LoadAssetBundle;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Bundle file name to { file name, version it was cached with }.
    /// </summary>
    public Dictionary<string, string[]> assetBundleAndVersionDic = new Dictionary<string, string[]>();

    static string VersionFilePath
    {
        get { return Application.temporaryCachePath + "/" + VersionFileName; }
    }

    /// <summary>
    /// The engine's cache knows a bundle by its file name and version, so once cached a bundle
    /// loads from this address whatever folder it was cached from.
    /// </summary>
    static string BundleUrl(string fileName)
    {
        return Const.wwwPrefix + Application.temporaryCachePath + "/" + fileName;
    }

    /// <summary>
    /// Reads the list of cached bundles. With onStepComplete, the caller goes on to cache new
    /// bundles: it gets onStepComplete(null, error), error null when the list was read. Without,
    /// every listed bundle is loaded from the cache to check that it is there: onAllComplete when
    /// all are, onError when the list is missing or empty or a bundle fails.
    /// </summary>
    public IEnumerator InitAssetBundleAndVersionDic(objectStringDelegate onStepComplete, voidDelegate onError, voidDelegate onAllComplete)
    {
        assetBundleAndVersionDic.Clear();
        string readError = null;
        try
        {
            if (File.Exists(VersionFilePath))
            {
                foreach (string line in File.ReadAllLines(VersionFilePath))
                {
                    string[] values = line.Split('\t');
                    if (values.Length >= 2)
                    {
                        assetBundleAndVersionDic[values[0]] = new string[] { values[0], values[1] };
                    }
                }
            }
        }
        catch (Exception ex)
        {
            readError = "----InitAssetBundleAndVersionDic----" + ex.Message;
        }

        if (onStepComplete != null)
        {
            onStepComplete(null, readError);
            yield break;
        }

        if (readError != null || assetBundleAndVersionDic.Count == 0)
        {
            OutLog.Instance.LogError(readError ?? "No asset bundle is cached");
            if (onError != null)
                onError();
            yield break;
        }

        foreach (string[] entry in new List<string[]>(assetBundleAndVersionDic.Values))
        {
            using (WWW www = WWW.LoadFromCacheOrDownload(BundleUrl(entry[0]), int.Parse(entry[1])))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    OutLog.Instance.LogError("Asset bundle " + entry[0] + " is not in the cache: " + www.error);
                    if (onError != null)
                        onError();
                    yield break;
                }
                www.assetBundle.Unload(false);
            }
        }

        if (onAllComplete != null)
            onAllComplete();
    }

    /// <summary>
    /// Writes the list of cached bundles; onError when it can't be written.
    /// </summary>
    public IEnumerator UpdateAssetBundleAndVersionDic(voidDelegate onError)
    {
        List<string> lines = new List<string>();
        foreach (string[] entry in assetBundleAndVersionDic.Values)
        {
            lines.Add(entry[0] + "\t" + entry[1]);
        }
        try
        {
            File.WriteAllLines(VersionFilePath, lines.ToArray());
        }
        catch (Exception ex)
        {
            OutLog.Instance.LogError("UpdateAssetBundleAndVersionDic----" + ex.Message);
            if (onError != null)
                onError();
        }
        yield break;
    }

    /// <summary>
    /// Loads a bundle from the cache and hands it to onLoaded, which owns it from then on (and
    /// unloads it when done). onProgress, if given, follows the loading from 0 to 1. A bundle that
    /// isn't listed or fails to load is logged and onLoaded is not called.
    /// </summary>
    public void LoadAssetBundleAsyncFromCache(string bundleName, assetBundleDelegate onLoaded, floatDelegate onProgress)
    {
        StartCoroutine(DoLoadAssetBundle(bundleName, onLoaded, onProgress, null));
    }

    /// <summary>
    /// Loads one object of a bundle from the cache and hands it to onLoaded; the bundle is
    /// unloaded, the object kept. onLoaded gets null when the bundle or the object can't be
    /// loaded.
    /// </summary>
    public void LoadObjectAsyncFromCache(string bundleName, string objectName, objectDelegate onLoaded, floatDelegate onProgress = null)
    {
        assetBundleDelegate onBundle = delegate (AssetBundle ab)
        {
            UnityEngine.Object obj = ab.Load(objectName);
            ab.Unload(false);
            if (obj == null)
                OutLog.Instance.LogError("Asset bundle " + bundleName + " has no " + objectName);
            onLoaded(obj);
        };
        voidDelegate onFailed = delegate ()
        {
            onLoaded(null);
        };
        StartCoroutine(DoLoadAssetBundle(bundleName, onBundle, onProgress, onFailed));
    }

    IEnumerator DoLoadAssetBundle(string bundleName, assetBundleDelegate onLoaded, floatDelegate onProgress, voidDelegate onFailed)
    {
        string[] entry = FindBundle(bundleName);
        if (entry == null)
        {
            OutLog.Instance.LogError("Asset bundle " + bundleName + " is not cached");
            if (onFailed != null)
                onFailed();
            yield break;
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(BundleUrl(entry[0]), int.Parse(entry[1])))
        {
            while (!www.isDone)
            {
                if (onProgress != null)
                    onProgress(www.progress);
                yield return null;
            }
            if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null)
            {
                OutLog.Instance.LogError("Asset bundle " + entry[0] + " failed to load: " + www.error);
                if (onFailed != null)
                    onFailed();
                yield break;
            }
            if (onProgress != null)
                onProgress(1f);
            onLoaded(www.assetBundle);
        }
    }

    string[] FindBundle(string bundleName)
    {
        foreach (KeyValuePair<string, string[]> pair in assetBundleAndVersionDic)
        {
            string stem = pair.Key.Split('.')[0];
            if (stem == bundleName || stem.Split('_')[0] == bundleName)
            {
                return pair.Value;
            }
        }
        return null;
    }
}
