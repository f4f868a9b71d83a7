using UnityEngine;

public class BillBoard : MonoBehaviour
{
    void Start()
    {
	
    }

    // Update is called once per frame
    void Update ()
    {
        // Copies the main camera's rotation so it always faces the view; this needs a camera
        // tagged MainCamera.
        transform.rotation = Camera.main.transform.rotation;
	}


}
