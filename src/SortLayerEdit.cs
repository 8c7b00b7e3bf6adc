/*
 * One-shot setup: applies LayerName to the object's hierarchy, then RenderLayerName and
 * OrderInRenderLayer to every renderer in its children.
 */
using UnityEngine;

public class SortLayerEdit : MonoBehaviour {
    [SerializeField] public int OrderInRenderLayer;
    [SerializeField] public string LayerName = string.Empty;
    [SerializeField] public string RenderLayerName = string.Empty;

	// Use this for initialization
	void Start () 
	{
        gameObject.SetLayerAll(LayerName);

        Renderer[] renders = GetComponentsInChildren<Renderer>();
        if(renders != null)
        {
            foreach(Renderer render in renders)
            {
                render.sortingLayerName = RenderLayerName;
                render.sortingOrder = OrderInRenderLayer;
            }
        }
        // Removing the component leaves all the applied settings in place.
        Destroy(this);
	}
}
