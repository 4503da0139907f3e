/// <summary>
/// Plain data holder for an update entry's version, description, URL, file name and MD5 hash.
/// </summary>
public class UpdateConfigInfo
{
    public int ver;

    public string desc;

    public string url;

    public string fileName;

    public string md5;
}
