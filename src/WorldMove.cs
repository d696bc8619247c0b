/*
 * Scrolls a chosen material's texture offset by uvAnimationRate per second.
 */
using UnityEngine;

public class WorldMove : MonoBehaviour {
	
	public int materialIndex =0;
	
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;
	
	// Update is called once per frame
	void LateUpdate () {
	
		// The offset keeps accumulating while the renderer is off, so scrolling resumes further
		// along.
		uvOffset += (uvAnimationRate * Time.deltaTime);
		if( renderer.enabled )
		{
			renderer.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
		}
	}
}
