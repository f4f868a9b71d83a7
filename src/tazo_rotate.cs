using UnityEngine;

public class tazo_rotate : MonoBehaviour {
public float rotate_x;	
public float rotate_y;
public float rotate_z;
// Use this for initialization
void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Values are degrees per second on each axis.
		transform.Rotate(rotate_x*Time.deltaTime,rotate_y*Time.deltaTime,rotate_z*Time.deltaTime);
	}
}
