using UnityEngine;


public class LookAtCameraBehaviour : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		// Camera.current can be null outside rendering, so the frame is skipped.
		if (Camera.current == null) return;
		
		// Uses this object's own height so it turns only around the vertical axis and does not
		// tilt.
		this.transform.LookAt(new Vector3(Camera.current.transform.position.x, this.transform.position.y, Camera.current.transform.position.z));

	}
}
