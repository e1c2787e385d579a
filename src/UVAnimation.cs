using UnityEngine;

[System.Serializable]
public class UVAnimation : MonoBehaviour
{
	public int uvAnimationTileX = 24; //Here you can place the number of columns
	public int uvAnimationTileY = 1; //And the number of rows
	public float framesPerSecond = 10.0f;
	
	virtual public void Update()
	{
		// Calculate index
		int index = (int)(Time.time * framesPerSecond);
		// repeat when exhausting all frames
		index = index % (uvAnimationTileX * uvAnimationTileY);
		
		// Size of every tile
		Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		// split into horizontal and vertical index
		int uIndex = index % uvAnimationTileX;
		int vIndex = index / uvAnimationTileX;
		
		// build offset
		Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		
		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", size);
	}
}
