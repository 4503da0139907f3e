using System.Collections.Generic;

/// <summary>
/// Icons of the in-game skill and unit buttons, from SkillAndResourceTable. Columns: 0 id, 1 the
/// skill or unit type the button commands, 2 sprite, 3 atlas.
/// </summary>
public class SkillAndResourceTable : TableBase
{
    private Dictionary<int, SkillAndResource> cmdTypeDic = new Dictionary<int, SkillAndResource>();

    /// <summary>
    /// Null for a type with no icon, which the callers hide.
    /// </summary>
    public SkillAndResource GetSkillAndResourceByCmdType(int cmdType)
    {
        SkillAndResource skillAndResource;
        cmdTypeDic.TryGetValue(cmdType, out skillAndResource);
        return skillAndResource;
    }

    public override void LoadTable()
    {
        tableName = "SkillAndResourceTable";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            SkillAndResource skillAndResource = new SkillAndResource();
            skillAndResource.id = int.Parse(columns[0]);
            skillAndResource.cmdType = int.Parse(columns[1]);
            skillAndResource.spriteName = columns[2];
            skillAndResource.atlasName = columns[3];
            // A repeated type throws here, so the first row keeps it.
            cmdTypeDic.Add(skillAndResource.cmdType, skillAndResource);
        });
    }
}
