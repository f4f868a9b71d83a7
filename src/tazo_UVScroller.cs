/*
 * Scrolls the main texture of the renderer's material by adding speedX and speedY per second into
 * the offset. At the default speeds it moves 0.5 units along Y each second.
 */
using UnityEngine;

public class tazo_UVScroller : MonoBehaviour
{
	public int targetMaterialSlot = 0;
	private Renderer myrender;
	public float speedX = 0.0f;
	public float speedY = 0.5f;
	private float timeWentX = 0.0f;
	private float timeWentY = 0.0f;

	// Use this for initialization
	void Start ()
	{
		myrender = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeWentY += Time.deltaTime * speedY;
		timeWentX += Time.deltaTime * speedX;

		myrender.material.SetTextureOffset ("_MainTex", new Vector2(timeWentX, timeWentY));
	}
}
