/*
 * Converts a binary database file into a Base64 text file and back again, driven by two NGUI
 * buttons. Start binds both buttons to a single click handler. The handler picks the direction
 * from which button was clicked and reads the source and target paths from that direction's pair
 * of input fields. ConvertDB2Txt reads every byte, Base64-encodes it and writes the text with the
 * platform default encoding; ConvertTxt2DB reverses those steps. A missing source file, or any
 * exception, is reported on that direction's warning label, and exceptions are then rethrown.
 */
using UnityEngine;
using System;
using System.IO;


public class DBFileConvert : MonoBehaviour {
    public GameObject gobj_Button_CreateTXT;
    public GameObject gobj_Button_CreateDB;
    public UIInput uiInput_T2D_TXTPath;
    public UIInput uiInput_T2D_DBPath;
    public UIInput uiInput_D2T_TXTPath;
    public UIInput uiInput_D2T_DBPath;
    public UILabel uiLabel_T2D_Warning;
    public UILabel uiLabel_D2T_Warning;
    /// <summary>
    /// Holds the Base64 text from the most recent ConvertDB2Txt call; ConvertTxt2DB uses a local
    /// string instead and leaves this field alone.
    /// </summary>
    private string sBase64;

    #region [boot方法]
    //游戏开始时执行一次
    void Start()
    {
        //设置所有的按钮事件
        UIEventListener.Get(gobj_Button_CreateTXT).onClick = OnButtonClick;
        UIEventListener.Get(gobj_Button_CreateDB).onClick = OnButtonClick;
    }

    //每帧都执行
    void Update()
    {
    }
    #endregion

    #region [按钮点击消息处理方法]
    /// <summary>
    /// 所有按钮点击消息都由该方法处理
    /// </summary>
    /// <param name="go">被点击的按钮</param>
    void OnButtonClick(GameObject go)
    {
        //从DB文件创建TXT
        if (go == gobj_Button_CreateTXT)
        {
            ConvertDB2Txt(uiInput_D2T_DBPath.value, uiInput_D2T_TXTPath.value);
        }
        //从TXT文件创建DB
        else if (go == gobj_Button_CreateDB)
        {
            ConvertTxt2DB(uiInput_T2D_TXTPath.value, uiInput_T2D_DBPath.value);
        }
    }
    #endregion

    #region [操作脚本]
    /// <summary>
    /// 将DB文件转换成TXT文件
    /// </summary>
    public void ConvertDB2Txt(string dbPath, string txtPath)
    {
        // The existence check returns before the try block, so no output file is created when the
        // source is missing.
        if (File.Exists(dbPath) == false)
        {
            uiLabel_D2T_Warning.text = "目标路径的DB文件不存在！" + dbPath;
            return;
        }

        try
        {
            FileStream FileStreamTemp = File.OpenRead(dbPath);
            byte[] bytes = new byte[FileStreamTemp.Length];
            FileStreamTemp.Read(bytes, 0, (int)FileStreamTemp.Length);
            FileStreamTemp.Close();

            // Base64 turns every 3 input bytes into 4 characters, so a 300-byte database becomes
            // 400 characters of letters, digits, '+', '/' and '='.
            sBase64 = Convert.ToBase64String(bytes);
            FileStreamTemp = File.Create(txtPath);
            // ConvertTxt2DB decodes with the same Encoding.Default, so the text read back matches
            // the string written here.
            bytes = System.Text.Encoding.Default.GetBytes(sBase64);
            FileStreamTemp.Write(bytes, 0, bytes.Length);
            FileStreamTemp.Flush();
            FileStreamTemp.Close();
        }
        catch (Exception ex)
        {
            uiLabel_D2T_Warning.text = "错误：" + ex.Message;
            // The message is shown on the label first, and the rethrow still passes the exception
            // to the caller or to Unity's log.
            throw;
        }
    }

    /// <summary>
    /// 将TXT文件转换成DB文件
    /// </summary>
    public void ConvertTxt2DB(string txtPath, string dbPath)
    {
        if (File.Exists(txtPath) == false)
        {
            uiLabel_T2D_Warning.text = "目标路径的TXT文件不存在！" + txtPath;
            return;
        }

        try
        {
            FileStream FileStreamTemp = File.OpenRead(txtPath);
            byte[] bytes = new byte[FileStreamTemp.Length];
            FileStreamTemp.Read(bytes, 0, (int)FileStreamTemp.Length);
            FileStreamTemp.Close();

            string sTemp = System.Text.Encoding.Default.GetString(bytes);
            // Text that is not valid Base64 makes FromBase64String throw; that exception is caught
            // below, shown on the label and rethrown before any DB file is created.
            bytes = Convert.FromBase64String(sTemp);

            // File.Create overwrites an existing file at dbPath.
            FileStreamTemp = File.Create(dbPath);
            FileStreamTemp.Write(bytes, 0, bytes.Length);
            FileStreamTemp.Close();
        }
        catch (Exception ex)
        {
            uiLabel_T2D_Warning.text = "错误：" + ex.Message;
            throw;
        }
    }
    #endregion
}
