using UnityEngine;
using UnityEngine.Rendering;

/**
 * Attach this to a mesh in the same manner as a mask, but use the menu choices to consider this mesh 
 * using it's maskNumber in a different manner. 
 */
[ExecuteInEditMode]
public class StencilObject : MonoBehaviour
{
	//The hide or show varibles are a quick way to access
	// how the Stencil Masking is going to act on the obects
	//and it has the functions shown as described
	public enum ShowOrHide 
	{
		/// <summary>
		/// The enum values are the stencil compare functions themselves, so they are cast straight
		/// to int and sent to the shader.
		/// </summary>
		Show = (int)(CompareFunction.Equal),
		Hide = (int)(CompareFunction.NotEqual)
	}
	
	public StencilMask maskingObject;  		// specifies which mask controls this object
	public ShowOrHide showOrHide;    		// determines if this object is shown or hidden in the defining mask

	public int renderQueue = 2000;		    // used to ensure objects are drawn after masks during Unity's render cycle
											    // can be set explicitly to override as needed
    [SerializeField]
    private bool inheritsFromParents = true;
    
     //Used to keep track of if changes are being made to this mask at run time.
    private Material storedMaterial;
    private Material clonedMaterial;
    private Renderer render;
    
    private int prop_StencilComp;
    private int prop_StencilRef;
    
    /// <summary>
    /// The mask number is only copied when a masking object is set; the compare function and queue
    /// spread to every child that inherits from its parent.
    /// </summary>
    void UpdateHierarchy()
	{		
		if(maskingObject)
		{
			if(render)
			{
				// The object's reference must equal the mask's number for the Equal or NotEqual
				// compare to match pixels the mask wrote.
				render.sharedMaterial.SetInt(prop_StencilRef, maskingObject.maskNumber);	
			}
			
			// update appropriate members on child stencil mask scripts
			StencilObject[] stencilScripts = gameObject.GetComponentsInChildren<StencilObject>();
			int numMasks = stencilScripts.Length;
			for(int i = 0; i < numMasks; i ++)
			{
				stencilScripts[i].maskingObject = maskingObject;
			}
		}	
		// Runs even without a masking object, so an unassigned object still gets its compare
		// function and render queue.
		if(render)
		{
			render.sharedMaterial.SetInt(prop_StencilComp, (int)showOrHide);
			render.sharedMaterial.renderQueue = renderQueue;	
		}
		
		// update appropriate members on child stencil object scripts
		StencilObject[] stencilScripts2 = gameObject.GetComponentsInChildren<StencilObject>();
		int numMasks2 = stencilScripts2.Length;
		for(int i = 0; i < numMasks2; i ++)
		{
			// Children with inheritsFromParents cleared keep their own show or hide setting and
			// queue, but still take the parent's masking object above.
			if (stencilScripts2[i].inheritsFromParents)
			{
				stencilScripts2[i].showOrHide = showOrHide;
				stencilScripts2[i].renderQueue = renderQueue;
			}
		}
	}
	
	void Awake()
	{
		//get the material and stores it so that it can be return when this component is destroyed
		render = gameObject.GetComponent<MeshRenderer>();
		if(render)
		{
			storedMaterial = render.sharedMaterial;
			if(null != storedMaterial)
			{
				// Clones the material so stencil writes affect only this renderer and the original
				// can be restored in OnDestroy.
				clonedMaterial = new Material(storedMaterial);
				render.material = clonedMaterial;
			}
		}
		
		// search all child nodes for MeshRenderers
		Renderer[] childMr = gameObject.GetComponentsInChildren<Renderer>();
		for(int i = 0, n = childMr.Length; i < n; i ++)
		{
			// verify renderer has not itself as child
			if(null == childMr[i].gameObject.GetComponent<StencilObject>())
			{
				// Added components run the same Awake, so every renderer in the subtree becomes a
				// StencilObject with default settings until Start overwrites them.
				childMr[i].gameObject.AddComponent<StencilObject>();
			}
		}
		
		// retrieve properties for efficient use later from shader
		prop_StencilComp = Shader.PropertyToID("_StencilComp");
		prop_StencilRef = Shader.PropertyToID("_StencilRef");
	}
	
	void Start()
	{
		UpdateHierarchy();
	}
	
	void OnDestroy()
	{
		if(render)
		{
			render.sharedMaterial = storedMaterial;
		}
		// The copy made in Awake is this component's own, so it goes with it.
		if(clonedMaterial)
		{
			if(Application.isPlaying) Destroy(clonedMaterial); else DestroyImmediate(clonedMaterial);
		}
		// Includes this component itself, so destroying one object removes stencil handling from
		// its whole subtree.
		StencilObject[] stencilScripts3 = gameObject.GetComponentsInChildren<StencilObject>();
		for (int i = 0, n = stencilScripts3.Length; i < n; i ++)
		{
			if (null != stencilScripts3[i])
			{
				Destroy(stencilScripts3[i]);
			}
		}
	}
}
