using UnityEngine;

/// <summary>
/// Sample script showing how to manipulate the render queue of the material.
/// Attach this script to any object with a material and watch it go.
/// </summary>

[AddComponentMenu("Effects/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    /// <summary>
    /// Panel's render queue.
    /// </summary>

    public int renderQueue = 3000;
	
	Material mMat;
	void Start()
	{
		// When the object has no Renderer of its own, the particle system's renderer is used; with
		// neither, nothing changes.
		Renderer ren = renderer;
		
		if( ren == null )
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if( ps!= null ) ren = ps.renderer;
		}
		
		if( ren != null )
		{
			// The shared material is copied, so the queue change affects only this renderer.
			mMat = new Material( ren.sharedMaterial );
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}

	void OnDestroy()
	{
		if( mMat != null )
		{
			// This component created the copy, so it destroys it as well.
			Destroy( mMat );
		}
	}
}
