/// <summary>
/// One fragment of an equipment in the serialized EquipMentTable asset: the fragment's ID and the
/// ID of the equipment it belongs to.
/// </summary>
[System.Serializable]
public class Fragment
{
    public int eid;
    public int fragmentid;
}
