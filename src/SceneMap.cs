using UnityEngine;

/// <summary>
/// Background of the location
/// </summary>
public class SceneMap : MonoBehaviour
{
	private float	width = 0.0f;

	/// <summary>
	/// Load background parameters
	/// </summary>
	public void Initialize()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (null != spriteRenderer && null != spriteRenderer.sprite)
		{
			width = spriteRenderer.sprite.bounds.extents.x * transform.localScale.x;
		}
	}

	/// <summary>
	/// Half the width of the background in world units; the camera stays within -width..width
	/// </summary>
	public float GetWidth()
	{
		return width;
	}
}
