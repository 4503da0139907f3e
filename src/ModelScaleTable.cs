using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scale each unit model is shown at in the menus, from ModelScaleTable. Columns: 0 model id,
/// 1 scale ("x,y,z").
/// </summary>
public class ModelScaleTable : TableBase
{
    private Dictionary<int, Vector3> scaleDic = new Dictionary<int, Vector3>();

    /// <summary>
    /// A model with no row keeps its own size (scale one).
    /// </summary>
    public Vector3 GetModelScaleByTableID(int modelID)
    {
        Vector3 scale;
        if (scaleDic.TryGetValue(modelID, out scale))
        {
            return scale;
        }
        return Vector3.one;
    }

    public override void LoadTable()
    {
        tableName = "ModelScaleTable";
        ReadRows(tableName, true, delegate(string[] columns)
        {
            int modelID = int.Parse(columns[0]);
            float[] scale = ParseFloats(columns[1], ',');
            // A repeated id throws here, so the first row keeps it.
            scaleDic.Add(modelID, new Vector3(scale[0], scale[1], scale[2]));
        });
    }
}
