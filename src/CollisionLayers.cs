using UnityEngine;

[System.Serializable]
public class CollisionLayerInfo
{
    public string name;
    /// <summary>
    /// The layer's bit in the level's collision map, as a mask.
    /// </summary>
    public int value;
}

/// <summary>
/// The terrain layers that the level's collision map marks (ground, water, ...), loaded from the
/// "CollisionLayers" resource on the first lookup, as Camps are. A unit's TerrainSpeeds and
/// NavMask refer to them: TerrainSpeeds[i] is its speed factor on LayerInfos[i].
/// </summary>
public class CollisionLayers : ScriptableObject
{
    public CollisionLayerInfo[] content;

    static CollisionLayerInfo[] layerInfos;

    public static CollisionLayerInfo[] LayerInfos
    {
        get
        {
            if (layerInfos == null)
            {
                CollisionLayers layers = Resources.Load("CollisionLayers") as CollisionLayers;
                if (layers == null || layers.content == null)
                {
                    OutLog.Instance.LogError("Can't find the collision layers.");
                    layerInfos = new CollisionLayerInfo[0];
                }
                else
                {
                    layerInfos = layers.content;
                }
            }
            return layerInfos;
        }
    }
}
