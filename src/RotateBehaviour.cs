using UnityEngine;


public class RotateBehaviour : MonoBehaviour {
public Vector3 RotationAmount;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// The amount is in degrees per second, scaled by the frame time.
		this.transform.Rotate(RotationAmount* Time.deltaTime);
	}
}
