using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// A list asset of unit visual prefabs.
    /// </summary>
    public class UnitVisualList : ScriptableObject
    {
        public List<UnitVisual> content = new List<UnitVisual>();
    }
}
