/*
 * At start, copies the sorting order and sorting layer ID onto this object's Renderer, if one
 * exists.
 */
using UnityEngine;

public class RendererSortingLayer : MonoBehaviour {
    public int SortingLayerID = 2;
    public int SortLayer;

    // Use this for initialization
    void Start () {
        Renderer r = gameObject.GetComponent<Renderer>();
        if(r != null) {
            r.sortingOrder = SortLayer;
            r.sortingLayerID = SortingLayerID;
        }
    }
	
}
