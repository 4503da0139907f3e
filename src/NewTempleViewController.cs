/*
 * Loads the items for the temple entrance stored in TempleData and passes them to the temple menu.
 * On destruction it resets the stored entrance ID to -1.
 */
using UnityEngine;
using System.Collections.Generic;
public class NewTempleViewController : MonoBehaviour
{
    public Transform contentParent;

    private TempleEnterTable templeEnterTable;
    private TempleItemTable templeItenTable;
    private List<TempleItemTemplate> items;

    public TempleMenu templeMenu;

    void Start()
    {
        templeEnterTable = (TempleEnterTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TempleEntersTable);
        templeItenTable = (TempleItemTable)Configurations.Instance.GetTabelByTabelType(ConfigType.TempleItemTable);
        items = templeItenTable.GetItemsByEnter(TempleData.Instance.templeEnterID);

        templeMenu.InitTempleMenu(items);
    }

    void Update()
    {
    
    }

    void OnDestroy()
    {
        // Resetting to -1 makes the next temple screen wait for a new entrance to be chosen
        // instead of reusing this one.
        TempleData.Instance.templeEnterID = -1;
    }
}
