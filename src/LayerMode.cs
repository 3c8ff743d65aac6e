/*
 * Keeps this object's renderer on the set sorting layer and order, in edit mode too, writing them
 * only when they differ and fetching the renderer again if it was replaced.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayerMode : MonoBehaviour {

	public string layer;
	public int order;

	public Renderer rend;

	void Start () 
	{
		rend = GetComponent<Renderer>();

		if(rend.sortingLayerName != layer || rend.sortingOrder != order)
		{
			rend.sortingLayerName = layer;
			rend.sortingOrder = order;
		}
	}
	
	void Update () 
	{
		if(rend.sortingLayerName != layer || rend.sortingOrder != order)
		{
			if(GetComponent<Renderer>() != rend)
			{
				rend = GetComponent<Renderer>();
			}

			rend.sortingLayerName = layer;
			rend.sortingOrder = order;
		}
	}
}
