using UnityEngine;

/**
 * All masks have an unique number assigned to it. Create as many masks you need for a level, assign 
 * each a different mask number and the objects will be masked upon initialization. You need to
 * determine whether an object will be hidden or shown inside a mask by adding the StencilObject component
 * to the object.
 */
[ExecuteInEditMode]
public class StencilMask : MonoBehaviour
{
    private const string STENCIL_MASK_SHADER_NAME = "Custom/Stencil/Mask";

    //Used to keep track of if changes a being made to this mask at run time.
    private Material storedMaterial;
    private Material clonedMaterial;
    private Renderer render;

	// Shader properties 
	private int prop_StencilRef;
	private int prop_StencilOp;
	
	//the mask will continue to mask object within the same layer unless otherwise
	//it uses this int val as its reference and any object that is given 
	//a StencilObject component with the same int val will be masked or shown
	//using this masks mask type 
	public int maskNumber = 1;
	
	// used to ensure mask is drawn before masked objects during Unity's render cycle
	// can be set explicitly to override as needed
	public int renderQueue = 1990;		

	/// <summary>
	/// Writes the mask number, Replace op and queue into this renderer's material, then pushes the
	/// same number and queue onto every StencilMask below, so a whole subtree shares one reference
	/// value.
	/// </summary>
	private void UpdateHierarchy()
	{
		// update shader properties
		if(render)
		{
			// Swaps the shader on the material Awake cloned, so the asset shared with other
			// renderers keeps its own shader.
			render.sharedMaterial.shader = Shader.Find(STENCIL_MASK_SHADER_NAME);
			render.sharedMaterial.SetInt(prop_StencilRef, maskNumber);
			render.sharedMaterial.SetInt(prop_StencilOp, (int)UnityEngine.Rendering.StencilOp.Replace);
			render.sharedMaterial.renderQueue = renderQueue;

		}
		
		// update appropriate members on child stencil mask scripts
		StencilMask[] stencilScripts = gameObject.GetComponentsInChildren<StencilMask>();
		// GetComponentsInChildren includes this object, so the loop also assigns this mask's own
		// fields to themselves.
		int numMasks = stencilScripts.Length;
		for(int i = 0; i < numMasks; i ++)
		{
			stencilScripts[i].maskNumber = maskNumber;
			stencilScripts[i].renderQueue = renderQueue;
		}
	}
	
	void Awake()
	{

		//get the material and stores it so that it can be return when this component is destroyed
		render = gameObject.GetComponent<MeshRenderer>();
		// Objects without a MeshRenderer still act as masks for their children; only the material
		// setup is skipped.
		if(render)
		{
			storedMaterial = render.sharedMaterial;
			if (storedMaterial)
			{
				// Assigning a copy to render.material leaves sharedMaterial pointing at the copy,
				// which is what later writes change; storedMaterial keeps the original for
				// OnDestroy.
				clonedMaterial = new Material(storedMaterial);
				render.material = clonedMaterial;
			}
		}
		
		// search all child nodes for MeshRenderers
		Renderer[] childMr = gameObject.GetComponentsInChildren<Renderer>();
		for(int i = 0, n = childMr.Length; i < n; i ++)
		{
			// verify renderer has not itself as child
			if(null == childMr[i].gameObject.GetComponent<StencilMask>())
			{
				// Each child renderer gets its own mask component, whose Awake repeats this search
				// one level down, so the whole subtree ends up with masks.
				childMr[i].gameObject.AddComponent<StencilMask>();
			}
		}
		
		// retrieve properties for efficient use later from shader
		prop_StencilOp = Shader.PropertyToID("_StencilOp");
		prop_StencilRef = Shader.PropertyToID("_StencilRef");

	}
	
	/// <summary>
	/// Runs in Start rather than Awake so the property IDs and every child's Awake have already
	/// run.
	/// </summary>
	void Start()
	{
		UpdateHierarchy();
	}

	void OnDestroy()
	{
		if(render)
		{
			// Puts back the original material, dropping the per-instance copy made in Awake.
			render.sharedMaterial = storedMaterial;
		}
		if(clonedMaterial)
		{
			if(Application.isPlaying) Destroy(clonedMaterial); else DestroyImmediate(clonedMaterial);
		}
		// The search also finds this component, so it destroys itself as well as every mask below
		// it.
		StencilMask[] stencilScripts = gameObject.GetComponentsInChildren<StencilMask>();
		for (int i = 0, n = stencilScripts.Length; i < n; i ++)
		{
			if (null != stencilScripts[i])
			{
				Destroy(stencilScripts[i]);
			}
		}
	}
}
