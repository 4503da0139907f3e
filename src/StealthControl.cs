/*
 * Swaps the unit's skinned mesh between its own material and a tinted copy that uses
 * inVisibleShader, following whether the unit's camp is compatible with the Invisible or
 * HeroInvisible layer.
 */
using UnityEngine;
using System.Collections;

public class StealthControl : MonoBehaviour {

    public UnitVisual visual;
    public Shader inVisibleShader;
    public Color inVisibleColor = Color.white;
    private Renderer isoRenderObj;
    private Material origMat;
    private Material transMat;
	// Use this for initialization
	IEnumerator Start () {
        IsoRenderer isoRenderer = GetComponent<IsoRenderer>();
        // Waits one frame when the render object is not built yet, then continues.
        if(isoRenderer.RenderObj == null){
            yield return null;
        }
        isoRenderObj = isoRenderer.RenderObj.GetComponentInChildren<SkinnedMeshRenderer>();
        origMat = isoRenderObj.material;
        transMat = new Material(origMat);
        transMat.name = "tranparentMat";
        transMat.shader = inVisibleShader;
        transMat.SetColor("_TintColor", inVisibleColor);
	}
	
	void Update () {
        // Stays idle until Start has set up the renderer.
        if(isoRenderObj == null)
            return;
        bool visible = Camps.IsLayerCompatible(visual.unit.Camp, "Invisible") 
            || Camps.IsLayerCompatible(visual.unit.Camp, "HeroInvisible");
        if(visible)
        {
            // Materials are compared by reference, so a material is assigned only when the state
            // changes.
            if(isoRenderObj.material == origMat)
                isoRenderObj.material = transMat;
        }else if (isoRenderObj.material != origMat)
        {
            isoRenderObj.material = origMat;
        }
	}
}
