/*
 * Runs the game's startup update flow as a Unity component. One coroutine, DoUpdate, moves a
 * numeric step counter from 0 to 15, and each block runs only when the counter holds its number.
 * Async helpers report back through OnStepComplete: the config copy, the server XML fetch, the
 * HTTP download and asset bundle caching. OnStepComplete advances step and stores the result and
 * error that the next block checks, while OnAllComplete jumps straight to 15. Button handlers also
 * move the flow: the download button takes step 6 to 7, and retry wipes cached files and restarts
 * DoUpdate from 0, while any failure calls ShowErrorInfoUI, which stops DoUpdate. The PlayerPrefs
 * flag "isEverUpdateGame" tells a first run, which unpacks the bundled zip, from later runs that
 * check cached bundles.
 */
using System.IO;
using System;
using System.Collections;
using Mono.Xml;
using System.Security;
using UnityEngine;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using DeJson;

public class GameUpdate_Main : MonoBehaviour
{
    //步骤
    private int step = 0;

	/// <summary>
	/// Copied from streaming assets into temporaryCachePath. Its first line holds the local version
	/// as an integer, and at step 13 it is replaced by the copy shipped inside the downloaded
	/// package.
	/// </summary>
	string configFileName = "app.conf";
	/// <summary>
	/// Handed to INI.Instance.ReadINI at step 15; the parsed result is stored in TempleData before
	/// the Welcome scene loads.
	/// </summary>
	string configINIFileName = "Configuration.txt";
	/// <summary>
	/// Error text left by the last OnStepComplete call; non-empty means that stage failed. Several
	/// blocks reset it to null after showing the error panel.
	/// </summary>
	string stepError = string.Empty;
	/// <summary>
	/// Result left by the last OnStepComplete call; at step 5 it holds the update XML text fetched
	/// from the server.
	/// </summary>
	object stepResult;

    /// <summary>
    /// Path of the package zip in temporaryCachePath, e.g. '&lt;cache&gt;/Android.zip'.
    /// zipFolderPath appends '_ZIP/' and serves as the extraction folder.
    /// </summary>
    string zipPath = string.Empty;
    string zipFolderPath = string.Empty;

	/// <summary>
	/// Starts with local defaults for the first-run unpack, then is replaced by the values parsed
	/// from the server XML at step 5.
	/// </summary>
	UpdateConfigInfo updateCfgInfo;

    public UILabel gameVersionLabel;                //游戏当前版本号
	public UIButton startButton;                    //开始游戏按钮

    public GameObject updateNode;                   //更新提示节点
    public UILabel updateTitleLabel;                //更新游戏提示面板标题文本
    public UILabel updateDescriptionLabel;          //更新游戏提示面板描述文本
	
	public GameObject progressBarNode;              //下载进度条节点
    public UILabel progressBarLabel;                //进度条百分比文本
    /// <summary>
    /// Picks the label text in SetLabelProgressPercentage. The download button sets it to true and
    /// LoadAssetsToCache sets it to false.
    /// </summary>
    private bool isDownLoading = false;                //判断进度条是否是在下载  （如果不是，则为检查缓存的进度条）
    public UIProgressBar progressBar;               //进度条控件   
    public UIButton downloadButton;                 //下载游戏按钮
    public UIButton cancelButton;                    //取消更新游戏按钮

    public GameObject errorNode;                    //发生错误提示节点
    public UILabel errorTitleLabel;                 //发生错误提示面板标题文本
    public UILabel errorDescriptionLabel;           //发生错误提示面板描述文本
    public UIButton retryErrorButton;               //发生错误的重试按钮

    public GameObject needNetworkNode;              //提示需要网络
    public UILabel needNetworkTitleLabel;           //提示需要网络标题文本
    public UILabel needNetworkDescriptionLabel;     //提示需要网络描述文本
    public UIButton retryNetworkdButton;            //提示需要网络重试按钮


	/// <summary>
	/// Starts at 1 and is advanced after each bundle is cached. LoadingBundles keeps animating
	/// until it equals the number of files passed in.
	/// </summary>
	private int currentLoadingAssetBundleIndex = 1;                 //当前加载到第少个AssetBundle
    private string currentLoadingAssetBundleName = string.Empty;    //当前加载AssetBundle的名称
    /// <summary>
    /// LoadAssetsToCache sets this to false when a new bundle begins. LoadingBundles then raises
    /// its ceiling once for that bundle and sets it back to true.
    /// </summary>
    private bool hasAddedLoadingAssetBundleProgress = true;         //判断进度条是否已经增加了加载AssetBundle的进度条

    private bool DownloadControlBool;   //是否可以下载资源

	/// <summary>
	/// On a first run it shows the loading overlay and welcome label through PopupLayer, with
	/// duration 60 and an error dialog text prepared. It then shows the version, hides all panels,
	/// wires the buttons and logs an analytics point before starting DoUpdate.
	/// </summary>
	void Start()
	{
        if (PlayerPrefs.GetInt("isEverUpdateGame") == 0)
        {
            GameObject loadingAndMask = Instantiate(Resources.Load(Const.popUplayerCellPath + Const.LoadingAndMask)) as GameObject;
            GameObject welcomeLoadingPrefab = Instantiate(Resources.Load("welcomeLoading")) as GameObject;
            welcomeLoadingPrefab.transform.parent = loadingAndMask.transform;
            welcomeLoadingPrefab.transform.position = loadingAndMask.transform.position;
            welcomeLoadingPrefab.transform.localPosition = new Vector3(0, -250, 0);
            UILabel welcomeLoadingLabel = welcomeLoadingPrefab.GetComponent<UILabel>();
            welcomeLoadingLabel.text = TextLocalization.GetText("UI_Android_Unzipping_Desc_String");
            UICamera uiCamera = NGUITools.FindInParents<UICamera>(this.gameObject);
            PopupLayer.Instance.PopupModelView(uiCamera, loadingAndMask.transform, true);
            LoadingAndMask loadingAndMask_ = loadingAndMask.GetComponent <LoadingAndMask>();
            loadingAndMask_.duration = 60;
            loadingAndMask_.simpleDialog.GetComponent<SimpleDialog>().SetContent(TextLocalization.GetText("UI_Genaric_Title_Error_String"), TextLocalization.GetText("UI_Genaric_Desc_Cant_Connect_String"));
        }
        gameVersionLabel.text = GameVersionManager.Instance.version;
        HideAllUI();

        //注册事件
        EventDelegate.Add(startButton.onClick, StartButtonOnClick);
        EventDelegate.Add(downloadButton.onClick, DownloadButtonOnClick);
        EventDelegate.Add(cancelButton.onClick, CancelButtonOnClick);
        EventDelegate.Add(retryErrorButton.onClick, RetryButtonOnClick);
        // Both retry buttons share one handler, which clears the cached update files and restarts
        // the flow from step 0.
        EventDelegate.Add(retryNetworkdButton.onClick, RetryButtonOnClick);

        //在更新游戏前打一个日志点
        DataAnalysisManager.Instance.InitAccount(GameVersionManager.Instance.version);
        // Started by name because StopCoroutine with a string only stops coroutines that were
        // started by that string.
        StartCoroutine("DoUpdate");
    }
    #region  --------------辅助函数----------------

    /// <summary>
    /// A stage that does not advance step makes every later block skip. ShowErrorInfoUI also stops
    /// this coroutine by name. Stages that hand work to another coroutine loop on yield until a
    /// callback or button changes step.
    /// </summary>
    IEnumerator DoUpdate()
    {
		    step = 0;
		    //判断配置文件是否在本地
		    if (!CheckConfigFile())
		    {
			    OutLog.Instance.Log("app.conf is not exist !");
			    // Without a cached app.conf, step becomes 1 so the next block copies it; with one,
			    // step jumps to 2.
			    step++;
		    }
		    else
		    {
			    step += 2;
		    }
					
		    //创建本地配置文件
		    if (step == 1)
		    {
                // No callback is passed, so step is advanced here once the copy coroutine ends,
                // whatever its outcome.
                yield return StartCoroutine(DoCreateConfigFile(null));
			    step++;
		    }
		    // Defaults used before the server XML is read. The first-run unpack needs a file name,
		    // and ver stays 1000 until ParseUpdateXML replaces it.
		    updateCfgInfo = new UpdateConfigInfo();
		    updateCfgInfo.fileName = "Android.zip";             
		    updateCfgInfo.ver = 1000;
            zipPath = Application.temporaryCachePath + "/" + updateCfgInfo.fileName;
            zipFolderPath = zipPath + "_ZIP/";
            //安装包没有解包则解压apk中的文件
            if (PlayerPrefs.GetInt("isEverUpdateGame") == 0)
            {
                string zipLocalPath = Application.streamingAssetsPath + "/" + updateCfgInfo.fileName;
                Debug.Log("------------------------------" + zipLocalPath + "------------------------------");
                Debug.Log("------------------------------" + zipPath + "------------------------------");


                FileStream fsw = File.Create(zipPath);
                // Reads through Const.streamingAssetsPath; zipLocalPath above is only logged.
                WWW www_ = new WWW(Const.streamingAssetsPath + updateCfgInfo.fileName);
                yield return www_;
                fsw.Write(www_.bytes, 0, www_.bytes.Length);
                fsw.Close();
                yield return null;
                try
                {
                    zipFolderPath = zipPath + "_ZIP/";

                    // Removes any earlier extraction so old files are not mixed with the new ones.
                    if (Directory.Exists(zipFolderPath))
                        FileHelper.DeleteDir(zipFolderPath);
                    FileHelper.UnpackFiles(zipPath, zipFolderPath);
                }
                catch (Exception ex)
                {
                    Debug.Log("if (step == 1)-------" + ex.ToString());
                    ShowErrorInfoUI();
                }
                yield return null;
            }

		    //获取本地包版本并判断是否需要更新
		    if (step == 2)
		    {
			    // An error left in stepError shows the error panel instead of reading the version.
			    if (!string.IsNullOrEmpty(stepError))
			    {
				    OutLog.Instance.Log("error = " + stepError);
				    stepError = null;
				    ShowErrorInfoUI();
			    }
			    else
			    {
				    // The local version is the integer on the first line of the cached app.conf.
				    TempleData.Instance.appVersion = ReadConfigVersion();
				    OutLog.Instance.Log("Local version = " + TempleData.Instance.appVersion);
				    step++;
                    Debug.Log("step=2");
			    }
		    }
		
		    //检测网络状态
		    if (step == 3)
		    {
			    OutLog.Instance.Log("Application.internetReachability:" + Application.internetReachability);
			    if (Application.internetReachability == NetworkReachability.NotReachable)
			    {
                    // Never updated means nothing is cached to run from, so show the need-network
                    // panel and stop here.
                    if (PlayerPrefs.GetInt("isEverUpdateGame") == 0)//从未更新过游戏，提示需要网络
                    {
                        needNetworkNode.SetActive(true);
                        StopCoroutine("DoUpdate");
                    }
                    else  //更新过游戏，检查缓存中的资源 
                    {
                        // Offline after an earlier update: rebuild the bundle version table from
                        // cache. OnAllComplete sets step to 15 and ends this wait, and failures go
                        // to ShowErrorInfoUI.
                        StartCoroutine(LoadAssetBundle.Instance.InitAssetBundleAndVersionDic(null, ShowErrorInfoUI, OnAllComplete));
                        while (step == 3)
                            yield return null;
                    }
                }
			    else
			    {
				    step++;
			    }
		    }

		    //获取需要更新的XML
		    if (step == 4)
		    {
			    // OnStepComplete moves step to 5 and stores the XML text or the error.
			    StartCoroutine(DoGetUpdateConfigFromServer(OnStepComplete));
			    while (step == 4)
				    yield return 1;
		    }

		    //解析XML
		    if (step == 5)
		    {
                OutLog.Instance.Log("step 5");
			    if (!string.IsNullOrEmpty(stepError))
			    {
				    OutLog.Instance.Log("error = " + stepError);
				    stepError = null;
				    ShowErrorInfoUI();
			    }
			    else
			    {
				    try
				    {
					    string res = stepResult as string;
					    // Overwrites updateCfgInfo with the server values. A malformed document or
					    // a bad download name throws and shows the error panel.
					    ParseUpdateXML(res);
					    OutLog.Instance.Log("解析XML完成");
					    step++;
				    }
				    catch (Exception ex)
				    {
                        Debug.Log("if (step == 5)-------" + ex.ToString());
					    ShowErrorInfoUI();
				    }
			    }
		    }
		    //是否需要更新
		    if (step == 6)
		    {
			    // Example: local 1000 and server 1001 offers an update, while local 1001 and
			    // server 1001 goes to the no-update branch.
			    if (TempleData.Instance.appVersion < updateCfgInfo.ver)
			    {
				    OutLog.Instance.Log("需要更新版本  目标/当前版本 = " + updateCfgInfo.ver + "/" + TempleData.Instance.appVersion);
				    // Removes the first-run zip and extraction, since the download will replace
				    // them.
				    FileHelper.DeleteFile(zipPath);
				    FileHelper.DeleteDir(zipFolderPath);
					// Waits at 6 until the player presses start and then download;
					// DownloadButtonOnClick moves step to 7.
					startButton.gameObject.SetActive(true);
				    while (step == 6)
					    yield return null;
			    }
			    else
			    {
                    if (PlayerPrefs.GetInt("isEverUpdateGame") == 0)
                    {
                        // First run with nothing newer: jump to step 10 to register the bundles
                        // just extracted from the bundled zip. The old version table file is
                        // removed first.
                        step = 10;
                        FileHelper.DeleteFile(Application.temporaryCachePath + "/AssetBundleAndVersion.txt");
                    }
                    else //无需更新，检查下本地缓存中的资源 
                    {
                    OutLog.Instance.Log("无需更新版本  目标/当前版本 = " + updateCfgInfo.ver + "/" + TempleData.Instance.appVersion);
                    // Already updated and current: check the cached bundles. OnAllComplete sets
                    // step to 15.
                    StartCoroutine(LoadAssetBundle.Instance.InitAssetBundleAndVersionDic(null, ShowErrorInfoUI, OnAllComplete));
					    // Waits for 15 specifically, not just for step to leave 6.
					    while (step != 15)
						    yield return null;
                    }
                }
		    }
		    //开始下载资源
		    if (step == 7)
		    {
			    OutLog.Instance.Log("即将开始下载 = " + updateCfgInfo.url);
                // Rebuilt because the file name may differ from the default after ParseUpdateXML.
                zipPath = Application.temporaryCachePath + "/" + updateCfgInfo.fileName;
			    // Progress drives the bar. OnDownloadComplete calls OnStepComplete, which moves
			    // step to 8 and sets stepError when the download fails.
			    HttpDownload.Instance.DownloadFile(updateCfgInfo.url, zipPath, true, OnDownloadProgressChange, OnDownloadComplete);
			    while (step == 7)
					    yield return 1;

                // A failed download still advances step, so the error is checked here before the
                // MD5 stage.
                if (!string.IsNullOrEmpty(stepError))
			    {
				    OutLog.Instance.Log("Download file exception = " + stepError);
				    ShowErrorInfoUI();
			    }
		    }
		    //校验MD5
		    if (step == 8)
		    {
				yield return new WaitForSeconds(0.5f);
			    OutLog.Instance.Log("下载文件成功");
			    string filemd5 = string.Empty;
			    try
			    {
				    filemd5 = FileChecksum.Calc_File_MD5(zipPath);
			    }
			    catch (Exception ex)
			    {
                    Debug.Log("if (step == 8)" + ex.ToString());
				    ShowErrorInfoUI();
			    }
			
			    // The expected hash from the XML is lowercased before it is compared with the
			    // computed one.
			    if (filemd5 != updateCfgInfo.md5.ToLower())
			    {
				    OutLog.Instance.Log("MD5 校验失败  " + filemd5 + " / " + updateCfgInfo.md5.ToLower());
                    Debug.Log("MD5 校验失败  " + filemd5 + " / " + updateCfgInfo.md5.ToLower());
				    ShowErrorInfoUI();
			    }
			    else
			    {
				    OutLog.Instance.Log("MD5 校验成功  " + filemd5);
				    step++;
			    }
		    }
		    //解包文件
		    if (step == 9)
		    {
			    try
			    {
				    // Recomputed from zipPath, which may have changed after parsing.
				    zipFolderPath = zipPath + "_ZIP/";

				    if (Directory.Exists(zipFolderPath))
					    FileHelper.DeleteDir(zipFolderPath);
				    FileHelper.UnpackFiles(zipPath, zipFolderPath);
				
				    step++;
			    }
			    catch (Exception ex)
			    {
                    Debug.Log("if (step == 9)-------" + ex.ToString());
				    ShowErrorInfoUI();
			    }
		    }
		
		    // Filled at step 10 and read at step 12; it stays null when step 10 does not run in
		    // this pass.
		    string[] unpackedFiles = null;
		    //更新资源缓存表
		    if (step == 10)
		    {
			    PopupLayer.Instance.CloseAllModelViews();
			    //获取解压出来的文件列表
			    try
			    {
                    // The zip must hold a top folder named after the text before the first dot of
                    // the file name, e.g. 'Android.zip' lists '<cache>/Android.zip_ZIP/Android/'.
                    unpackedFiles = FileHelper.GetFilesInDir(zipFolderPath + updateCfgInfo.fileName.Split('.')[0] + "/");
                   
				    step++;
                    Debug.Log("step=10");
                }
			    catch (Exception ex)
			    {
                    Debug.Log("if (step == 10)-------" + ex.ToString());
				    ShowErrorInfoUI();
			    }
		    }
		
		    if (step == 11)
		    {
                // OnStepComplete moves step to 12 after the version table is loaded;
                // LoadAssetsToCache then updates that table.
                StartCoroutine(LoadAssetBundle.Instance.InitAssetBundleAndVersionDic(OnStepComplete, ShowErrorInfoUI, OnAllComplete));
                while (step == 11)
					    yield return 1;
                Debug.Log("step=11");
            }
		
		    //加载更新过的文件
		    if (step == 12)
		    {
			    if (!string.IsNullOrEmpty(stepError))
			    {
				    stepError = null;
				    ShowErrorInfoUI();
			    }
			    if (unpackedFiles != null && unpackedFiles.Length > 0)
			    {
				    OutLog.Instance.Log("开始---LoadAssetsToCache---");
				    // Caches each listed bundle under the new version; OnStepComplete then moves
				    // step to 13.
				    StartCoroutine(LoadAssetsToCache(unpackedFiles, updateCfgInfo.ver, OnStepComplete));
				    while (step == 12)
					    yield return 1;
                    Debug.Log("step=12");
                    OutLog.Instance.Log("完成---LoadAssetsToCache---");
			    }
		    }
		
		    //如果有配置文件则更新
		    if (step == 13)
		    {
			    if (!string.IsNullOrEmpty(stepError))
			    {
				    stepError = null;
				    ShowErrorInfoUI();
			    }
			    try
                {
                    FileHelper.DeleteFile(Application.temporaryCachePath + "/" + configFileName);
                }
                catch (Exception ex)
                {
                    Debug.LogError("if (step == 13)---------1---------ex:" + ex.ToString());
                    ShowErrorInfoUI();
                }
				yield return new WaitForSeconds(0.5f);
			    try
			    {
				    // The package's app.conf takes the place of the cached one, so its first line
				    // becomes the local version on the next launch.
				    File.Move( zipFolderPath + updateCfgInfo.fileName.Split('.')[0] + "/" + configFileName, Application.temporaryCachePath + "/" + configFileName);
				    step++;
                    Debug.Log("step=13");
                }
			    catch (Exception ex)
			    {
                    Debug.LogError("if (step == 13)---------2---------ex:" + ex.ToString());
				    ShowErrorInfoUI();
			    }
		    }
		    if (step == 14)
		    {
			    // Removes the zip and its extraction once their bundles are in Unity's cache.
			    FileHelper.DeleteDir(zipFolderPath);
			    FileHelper.DeleteFile(zipPath);
			
			    if (string.IsNullOrEmpty(stepError))
			    {
				    OutLog.Instance.Log("Load assets to cache successfully !");
				    step++;
				    // Marks the first unpack or update as done, which sends later launches down
				    // the cached path.
				    PlayerPrefs.SetInt("isEverUpdateGame",1); 
				    Debug.Log("step=14");
			    }
			    else
			    {
				    ShowErrorInfoUI();
				    OutLog.Instance.Log("Load assets to cache fail ! " + stepError);
			    }
		    }

		    if (step == 15)
		    {
		        HideAllUI();
			    OutLog.Instance.Log("OK");
			    // OnReadINIComplete stores the parsed data and loads the Welcome scene.
			    INI.Instance.ReadINI(configINIFileName, OnReadINIComplete);
                    Debug.Log("step=15");
            }
    }
    #endregion
    /// <summary>
    /// Shared completion callback for async stages: advancing step releases DoUpdate's wait loops.
    /// The error is null or empty on success.
    /// </summary>
    private void OnStepComplete(object result, string error)
	{
		step++;
		stepResult = result;
		stepError = error;
	}

	private void OnReadINIComplete(object ini)
	{
		TempleData.Instance.configINI = ini as INIData;
		Application.LoadLevel("Welcome");
	}

	/// <summary>
	/// Jumps straight to 15, ending any wait in DoUpdate and skipping the download and unpack
	/// stages.
	/// </summary>
	private void OnAllComplete()
	{
		step = 15;
	}

    //是否有配置文件保存在本地
	private bool CheckConfigFile()
	{
		string configlocalpath = Application.temporaryCachePath + "/" +  configFileName;
		
		if (File.Exists(configlocalpath))
		{
			return true;
		}
		OutLog.Instance.Log("app.conf is not exist !");
		return false;
	}

	/// <summary>
	/// Reads app.conf through WWW from streaming assets and writes it to temporaryCachePath. If a
	/// callback is given, it receives a null result with either the WWW error or the write
	/// exception text, which is null on success.
	/// </summary>
	private IEnumerator DoCreateConfigFile(objectStringDelegate finishCallBack)
	{
		string path = Const.streamingAssetsPath + configFileName;
		
		OutLog.Instance.Log("Const.streamingAssetsPath:" + Const.streamingAssetsPath);
		OutLog.Instance.Log("configFileName:" + configFileName);

		OutLog.Instance.Log("111111111-----------------------path:" + path);

		using(WWW www = new WWW(path))
		{
            Debug.Log("----------------zsq1-----------" + path + "----------------------------");
			yield return www;

            if (!string.IsNullOrEmpty(www.error))
			{
				OutLog.Instance.Log("Read app.conf form streaming = " + path);
				OutLog.Instance.Log(www.error);
				if (finishCallBack != null)
					finishCallBack(null, "----DoCreateConfigFile----" + www.error);
				
				yield break;
			}

			FileStream fs = null;
			string tempException = null;
			try
			{
				fs = File.OpenWrite(Application.temporaryCachePath+ "/" + configFileName);
                Debug.Log("----------------zsq2-----------" + Application.temporaryCachePath + "/" + configFileName + "----------------------------");
                fs.Write(www.bytes, 0, www.bytes.Length);
				fs.Close();
			}
			catch(Exception ex)
			{
				tempException =  "DoCreateConfigFile----ex:" + ex.ToString();
			}
			
			if (finishCallBack != null)
				finishCallBack(null, tempException);
		}
	}

    //读取配置文件中的版本的版本号
	private int ReadConfigVersion()
	{
		FileStream fs = File.OpenRead(Application.temporaryCachePath + "/" + this.configFileName);
		StreamReader sr = new StreamReader(fs);
		int ver = int.Parse(sr.ReadLine().Trim());
		sr.Close();
		fs.Close();
		
		return ver;
	}

    //从服务器得到XML文件
	private IEnumerator DoGetUpdateConfigFromServer(objectStringDelegate finishCallBack)
	{
		using(WWW www = new WWW(ServerManager.getUpdateConfigXmlUrl))
		{
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				if (finishCallBack != null)
					finishCallBack(string.Empty, "----DoGetUpdateConfigFromServer----if (!string.IsNullOrEmpty(www.error))----" + www.error);
				yield break;
			}
			
			if (finishCallBack != null)
				finishCallBack(www.text, www.error);
		}
	}

	/// <summary>
	/// Expects a root with a 'package' child carrying ver and desc, and a 'download' element under
	/// package carrying name, url and md5. A missing element or a non-numeric ver throws, and step
	/// 5 catches it.
	/// </summary>
	private void ParseUpdateXML(string s)
	{
		if (s == null)
		{
			updateCfgInfo = null;
			return;
		}
		
		SecurityParser p = new SecurityParser();
		p.LoadXml(s);
		SecurityElement se = p.ToXml();
		if (se == null)
		{
			this.updateCfgInfo = null;
			return;
		}
		
		updateCfgInfo = new UpdateConfigInfo();
		se = se.SearchForChildByTag("package");
		updateCfgInfo.ver = int.Parse(se.Attribute("ver"));
		updateCfgInfo.desc = se.Attribute("desc");
		
		se = se.SearchForChildByTag("download");
		string downloadName = se.Attribute("name");
		// The name becomes part of local paths, so only a bare file name is accepted:
		// 'Android.zip' passes, while 'a/b.zip', '.' or '..' throws.
		if (string.IsNullOrEmpty(downloadName) || downloadName != Path.GetFileName(downloadName) || downloadName == "." || downloadName == "..")
			throw new FormatException("Invalid download name: " + downloadName);
		updateCfgInfo.fileName = downloadName;
		updateCfgInfo.url = se.Attribute("url");
		updateCfgInfo.md5 = se.Attribute("md5");
	}

	private void OnDownloadProgressChange(float progress)
	{
		Debug.Log("Progress = " + progress); 
		progressBar.value = progress;
	}

	/// <summary>
	/// Maps the download result onto OnStepComplete, passing the exception message only on failure.
	/// </summary>
	private void OnDownloadComplete(bool succ, string exceptionMsg)
	{
		if (succ)
		{
			OnStepComplete(null, null);
		}
		else
		{
			OnStepComplete(null, exceptionMsg);
		}
	}

	/// <summary>
	/// For each .assetbundle path it records the file name with the new version in the shared
	/// table. It then loads the bundle through LoadFromCacheOrDownload with that version so Unity
	/// caches it. The first WWW error is reported through finishCallBack and stops the loop.
	/// </summary>
	private IEnumerator LoadAssetsToCache(string[] files, int ver, objectStringDelegate finishCallBack)
	{		
        //將解包中加载的AssetBundle刷新版本号并加载到缓存
        isDownLoading = false;
		// Animates the bar alongside this loop, watching the index and flag that this loop
		// updates.
		StartCoroutine(LoadingBundles(files.Length));
		yield return 1;	
		foreach(string name in files)
		{
			string[] tempNames1 = name.Split('/');
			string[] tempNames2 = tempNames1[tempNames1.Length - 1].Split('.');
			if (tempNames2[tempNames2.Length - 1] == "assetbundle")
			{
				// Example: '.../UnitVisuals_x.assetbundle' gives 'UnitVisuals', the key
				// LoadingBundles uses to pick the bar increment.
				currentLoadingAssetBundleName = tempNames2[tempNames2.Length - 2].Split('_')[0];
				hasAddedLoadingAssetBundleProgress = false;
				//刷新版本号
				if (LoadAssetBundle.Instance.assetBundleAndVersionDic.ContainsKey(tempNames1[tempNames1.Length - 1]))
				{
					LoadAssetBundle.Instance.assetBundleAndVersionDic[tempNames1[tempNames1.Length - 1]] = new string[2] { tempNames1[tempNames1.Length - 1], ver.ToString() };
				}
				else
				{
					LoadAssetBundle.Instance.assetBundleAndVersionDic.Add(tempNames1[tempNames1.Length - 1], new string[2] { tempNames1[tempNames1.Length - 1], ver.ToString() });
				}
				OutLog.Instance.Log("Load file = " + Const.wwwFilePrefix + name);
				using(WWW www = WWW.LoadFromCacheOrDownload(Const.wwwPrefix + name, ver))
				{
                    //加载文件到缓存
					yield return www;
					if(!string.IsNullOrEmpty(www.error))
					{
						if (finishCallBack != null)
							finishCallBack(null, "----LoadAssetsToCache----" + www.error);
						yield break;
					}
					// Unload(false) releases the bundle just loaded; the cached copy stays for
					// later loads under this version.
					www.assetBundle.Unload(false);
                    www.Dispose(); //释放下载缓存已加载的资源，这是一个保存数据的临时存储空间
				}
					
				currentLoadingAssetBundleIndex = currentLoadingAssetBundleIndex + 1;
			}
		}
		
		//更新完后写入
		StartCoroutine(LoadAssetBundle.Instance.UpdateAssetBundleAndVersionDic(ShowErrorInfoUI));
    
		if (finishCallBack != null)
			finishCallBack(null, null);
	}

	//控制加载AssetBundle进度条
	private IEnumerator LoadingBundles(int length)
	{
		float currentLoadingBundlesProgress = 0.0f; //当前进度值
		float currentMaxValue = 0.0f;               //当前进度条已增加过的最大值
		
		progressBarNode.SetActive(true);
		while (currentLoadingAssetBundleIndex != length)
		{
			if (hasAddedLoadingAssetBundleProgress)
			{
				progressBar.value = Mathf.Clamp(currentLoadingBundlesProgress, 0.0f, currentMaxValue);
				currentLoadingBundlesProgress += Time.deltaTime;
			}
			else
			{
				hasAddedLoadingAssetBundleProgress = true;
				currentLoadingBundlesProgress = currentMaxValue;
				//根据不同的包的大小提供不同的增量
				switch (currentLoadingAssetBundleName)		//当前缓存进度条
				{
				case "Audio_iPhone":
					currentMaxValue += 0.28f;
					break;
				case "CutSceneAtlas":
					currentMaxValue += 0.016f;
					break;
				case "LevelMapTextures":
					currentMaxValue += 0.27f;
					break;
				case "LoadingAtlas":
					currentMaxValue += 0.006f;
					break;
				case "UnitVisuals":
					currentMaxValue += 0.425f;
					break;
				default:
					break;
				}
			}
			yield return null;
		}
	}

	private void StartButtonOnClick()//点击开始游戏播放界面
	{
		// Disabled until GetContentLength for the update URL finishes and ShowUpdateGameInfoUI
		// enables it again.
		startButton.isEnabled = false;
		StartCoroutine(HttpDownload.Instance.GetContentLength(updateCfgInfo.url, ShowUpdateGameInfoUI));
	}

	private void ShowUpdateGameInfoUI()//接收大小，播放描述
	{
		startButton.isEnabled = true;
        // Bytes to megabytes: 5,242,880 bytes is shown as '5.00'.
        float tempSize = HttpDownload.Instance.contentLength / 1024.0f / 1024.0f;
        updateDescriptionLabel.text = TextLocalization.GetText("UI_Update_Game_UI_Desc_String", tempSize.ToString("0.00"));
		updateNode.SetActive(true);
	}


    private void DownloadButtonOnClick()//点击下载按钮
    {
        startButton.gameObject.SetActive(false);
        updateNode.SetActive(false);
        progressBarNode.SetActive(true);
        isDownLoading = true;
        // Moves step from 6 to 7, which ends DoUpdate's wait and starts the download stage.
        step++;
    }

	private void CancelButtonOnClick()//点击取消按钮
	{
		updateNode.SetActive(false);
	}

	/// <summary>
	/// Removes the zip, its extraction, the cached app.conf and the bundle version table, so the
	/// restarted DoUpdate begins as on an empty cache. The first-run flag is left as it is.
	/// </summary>
	private void RetryButtonOnClick()//点击了重试按钮
	{
        FileHelper.DeleteFile(zipPath);
        FileHelper.DeleteDir(zipFolderPath);//zipFolderPath是将更新包存储
        FileHelper.DeleteFile(Application.temporaryCachePath + "/" + configFileName);

		FileHelper.DeleteFile(Application.temporaryCachePath + "/AssetBundleAndVersion.txt");
		LoadAssetBundle.Instance.assetBundleAndVersionDic.Clear();
		StopCoroutine("DoUpdate");
		downloadButton.isEnabled = true;

        progressBar.value = 0.0f;
        HideAllUI();
		StartCoroutine("DoUpdate");
	}

	/// <summary>
	/// The error callback used by every stage; stopping DoUpdate by name leaves the flow idle until
	/// a retry.
	/// </summary>
	private void ShowErrorInfoUI()
	{
		StopCoroutine("DoUpdate");
		HideAllUI();
		errorNode.SetActive(true);
	}
	
	private void HideAllUI()
	{
		startButton.gameObject.SetActive(false);
		progressBarNode.SetActive(false);
		updateNode.SetActive(false);
		errorNode.SetActive(false);
		needNetworkNode.SetActive(false);
	}

    //设置进度条上的文本内容
	public void SetLabelProgressPercentage()
	{
        if (isDownLoading)
        {
            progressBarLabel.text = TextLocalization.GetText("UI_Update_Game_UI_Downloading_String", System.Math.Round(UIProgressBar.current.value * 100) + "%");
        }
        else
        {
            progressBarLabel.text = TextLocalization.GetText("UI_Update_Game_UI_Checking_String", System.Math.Round(UIProgressBar.current.value * 100, 2) + "%");
        }
	}
    
}
