/// <summary>
/// One equipment of the serialized EquipMentTable asset, by its equipment id.
/// </summary>
[System.Serializable]
public class EquipMentTableCell
{
    public int eid;
}
