using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads over http for the update screen (GameUpdate_Main): the size of the update package
/// before asking the player, and the package itself into a file.
/// </summary>
public class HttpDownload : MonoBehaviour
{
    private static HttpDownload _instance;

    public static HttpDownload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SingletonParent.Instance.CreateSingleton(typeof(HttpDownload)) as HttpDownload;
            }
            return _instance;
        }
    }

    /// <summary>
    /// The size in bytes that GetContentLength found; 0 when the address couldn't be read.
    /// </summary>
    public long contentLength;

    /// <summary>
    /// Finds the size of what the address serves, then calls onComplete.
    /// </summary>
    public IEnumerator GetContentLength(string url, voidDelegate onComplete)
    {
        contentLength = 0;
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                contentLength = www.bytes.Length;
            }
            else
            {
                OutLog.Instance.LogError("GetContentLength " + url + " : " + www.error);
            }
        }
        if (onComplete != null)
            onComplete();
    }

    /// <summary>
    /// Downloads url into the file localPath. A file already there is replaced when
    /// replaceExisting is true, and kept (the download is done) when false. onProgress follows
    /// the download from 0 to 1; onComplete(true, null) when the file is written, (false, error)
    /// when not.
    /// </summary>
    public void DownloadFile(string url, string localPath, bool replaceExisting, floatDelegate onProgress, boolStringDelegate onComplete)
    {
        StartCoroutine(DoDownloadFile(url, localPath, replaceExisting, onProgress, onComplete));
    }

    IEnumerator DoDownloadFile(string url, string localPath, bool replaceExisting, floatDelegate onProgress, boolStringDelegate onComplete)
    {
        if (File.Exists(localPath) && !replaceExisting)
        {
            onComplete(true, null);
            yield break;
        }

        using (WWW www = new WWW(url))
        {
            while (!www.isDone)
            {
                if (onProgress != null)
                    onProgress(www.progress);
                yield return null;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                onComplete(false, www.error);
                yield break;
            }
            if (onProgress != null)
                onProgress(1f);

            string writeError = null;
            try
            {
                File.WriteAllBytes(localPath, www.bytes);
            }
            catch (Exception ex)
            {
                writeError = ex.Message;
            }
            onComplete(writeError == null, writeError);
        }
    }
}
