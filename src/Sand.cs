using UnityEngine;

public class Sand : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Sorting is forced to layer "Game", order 200, so this renderer draws above lower orders
		// in that layer.
		GetComponent<Renderer>().sortingOrder = 200;
		GetComponent<Renderer>().sortingLayerName = "Game";
	}
}
