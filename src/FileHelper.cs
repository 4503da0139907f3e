/*
 * Computes hex digests of files, strings and byte arrays, and provides file helpers: delete a file
 * or folder, list a folder's files and extract a zip archive. Extraction streams each entry out of
 * the archive in order, creating folders as it goes. It uses IsInsideDir to skip any entry whose
 * resolved path would land outside the target folder.
 */
using UnityEngine;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class FileChecksum
{
    public FileChecksum()
    {

    }

    /// <summary>
    /// Streams the file through MD5 and returns 32 lowercase hex characters; PadLeft keeps leading
    /// zeros, so byte 0x0A becomes "0a" rather than "a". Throws if the file cannot be opened.
    /// </summary>
    public static string Calc_File_MD5(string filepath)
    {
        var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] bfile;
        using (var fs = File.OpenRead(filepath))
        {
            bfile = md5.ComputeHash(fs);
            fs.Close();
        }
        md5.Clear();
        string filemd5 = string.Empty;
        foreach (byte b in bfile)
        {
            filemd5 += b.ToString("x").PadLeft(2, '0');
        }
        return filemd5.ToLower();
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of str, so any Unicode text gives a stable digest; output has the
    /// same format as Calc_File_MD5.
    /// </summary>
    public static string Calc_String_MD5(string str)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] bStr = System.Text.Encoding.UTF8.GetBytes(str);
        byte[] md5Data = md5.ComputeHash(bStr);
        md5.Clear();
        string md5Str = string.Empty;
        for (int i = 0; i < md5Data.Length; i++)
        {
            md5Str += md5Data[i].ToString("x").PadLeft(2, '0');
        }
        return md5Str.ToLower();
    }

    public static string Calc_Bytes_MD5(byte[] bytes)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

        byte[] md5Data = md5.ComputeHash(bytes);
        md5.Clear();
        string md5Str = string.Empty;
        for (int i = 0; i < md5Data.Length; i++)
        {
            // Uppercase hex here is lowered on return, so the result matches the other MD5
            // helpers.
            md5Str += md5Data[i].ToString("X").PadLeft(2, '0');
        }
        return md5Str.ToLower();
    }

    /// <summary>
    /// Unlike the MD5 helpers, returns 40 uppercase hex characters with the dashes removed; the
    /// text is encoded as ASCII, so each non-ASCII character hashes as '?'.
    /// </summary>
    public static string Calc_String_SHA1(string content)
    {
        System.Security.Cryptography.SHA1 sha = new System.Security.Cryptography.SHA1CryptoServiceProvider();
        System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();

        byte[] dataToHash = enc.GetBytes(content);
        byte[] dataHashed = sha.ComputeHash(dataToHash);

        string hash = System.BitConverter.ToString(dataHashed).Replace("-", "");
        return hash;
    }
}
public class FileHelper
{
    public FileHelper()
    {
    }

    // delete file
    public static bool DeleteFile(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
            return true;
        }
        return false;
    }

    // delete dir
    public static bool DeleteDir(string path)
    {
        // Deletes recursively, including every file and subfolder; returns false only when the
        // folder is absent.
        if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
            return true;
        }
        return false;
    }

    // unzip file, supoort multi-file
    public static bool UnpackFiles(string file, string dir)
    {
        // Returns true on success; any failure is logged and rethrown, so it never returns false.
        // Entry names are appended straight to dir, so dir must end with a separator, e.g. "out/"
        // plus "a/b.txt" gives "out/a/b.txt".
        try
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            //读取压缩文件(zip文件)，准备解压缩
            ZipInputStream s = new ZipInputStream(File.OpenRead(file));
            ZipEntry theEntry;
            string path = dir;
            string fileName;

            while ((theEntry = s.GetNextEntry()) != null)
            {
                string directoryName = Path.GetDirectoryName(theEntry.Name);
                fileName = Path.GetFileName(theEntry.Name);
                // Both the entry's full path and its folder must resolve inside dir; a name such
                // as "../x.txt" resolves above it and is skipped, while later entries still
                // extract.
                if (!IsInsideDir(dir, dir + theEntry.Name) ||
                    (directoryName != String.Empty && !IsInsideDir(dir, path + directoryName)))
                {
                    Debug.LogError("Unpack zip skip entry outside target dir: " + theEntry.Name);
                    continue;
                }
                if (directoryName != String.Empty)
                {
                    Directory.CreateDirectory(path + directoryName);
                }

                if (fileName != String.Empty)
                {
                    FileStream streamWriter = File.Create(dir + theEntry.Name);

                    int size = 2048;
                    byte[] data = new byte[2048];
                    // Copies the current entry in 2048-byte chunks until Read returns 0, which
                    // marks the end of that entry, not of the archive.
                    while (true)
                    {
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }

                    streamWriter.Close();
                }
            }

            s.Close();

            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unpack zip fail ! " + e.Message);
            throw;
        }

    }
    /// <summary>
    /// Resolves both paths to absolute form and checks that the target starts with the base. When
    /// dir ends in a separator the base keeps one, so "out/" does not match a sibling such as
    /// "out2/x".
    /// </summary>
    private static bool IsInsideDir(string dir, string target)
    {
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
        if ((dir.EndsWith(Path.DirectorySeparatorChar.ToString()) || dir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            && !basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        string fullTarget = Path.GetFullPath(target);
        return fullTarget.StartsWith(basePath, StringComparison.Ordinal);
    }

    public static string[] GetFilesInDir(string dir)
    {

        if (Directory.Exists(dir))
        {
            return Directory.GetFiles(dir);
        }

        // Null, not an empty array, when the folder does not exist, so callers must check before
        // iterating.
        return null;
    }
}
