using System.Collections.Generic;

/// <summary>
/// The icons of the items that have no table of their own, by item id: coins and gems (the ids
/// and icons RedeemTable uses).
/// </summary>
public class GetSpriteInfoByID
{
    public class SpriteInfo
    {
        public string atlasName;
        public string spriteName;

        public SpriteInfo(string atlasName, string spriteName)
        {
            this.atlasName = atlasName;
            this.spriteName = spriteName;
        }
    }

    public static readonly Dictionary<int, SpriteInfo> AllSpriteInfoDic = new Dictionary<int, SpriteInfo>
    {
        { 123061, new SpriteInfo("OutGmameUIAtlas", "temple-img26") },   // coin
        { 123062, new SpriteInfo("OutGmameUIAtlas", "temple-img25") },   // gem
    };
}
