/// <summary>
/// The SHA-1 that signs the save data's rows: the project's one string SHA-1,
/// FileChecksum.Calc_String_SHA1 (40 uppercase hex digits).
/// </summary>
public class SHA1CALC
{
    public static string GetSha1(string text)
    {
        return FileChecksum.Calc_String_SHA1(text);
    }
}
