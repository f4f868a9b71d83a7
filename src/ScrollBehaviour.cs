/*
 * Scrolls the texture on one material of this object's renderer by uvAnimationRate per second. The
 * offset keeps advancing even while the renderer is disabled.
 */
using UnityEngine;

public class ScrollBehaviour : MonoBehaviour {
public int materialIndex = 0;
public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
public string textureName = "_MainTex";

Vector2 uvOffset = Vector2 .zero;

void LateUpdate() 
{
    
	uvOffset += (uvAnimationRate * Time.deltaTime);
	if(GetComponent<Renderer>().enabled)
	{
	    GetComponent<Renderer>().materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
	}
}
}
