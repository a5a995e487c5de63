using UnityEngine;

/// <summary>
/// Base of every object of a location and of the UI controls
/// </summary>
public class SceneObject : MonoBehaviour
{
	/// <summary>
	/// Focus is drawn as an outline built from the PolygonCollider2D (Scene.GenerateShape) instead of a material swap
	/// </summary>
	public bool					colliderHighlight = false;
	/// <summary>
	/// Point that walkers go to instead of the object's own position
	/// </summary>
	public GameObject			locator = null;
	/// <summary>
	/// Walk-zone polygon; an enabled object that has one is a walk zone of the location
	/// </summary>
	public PolygonCollider2D	zoneCollider = null;
	/// <summary>
	/// Objects under Things/SORTED with the same set are depth sorted together
	/// </summary>
	public int					sortingSet = 0;
	/// <summary>
	/// Added to the bottom y when sorting by depth
	/// </summary>
	public float				zOrderBias = 0.0f;

	/// <summary>
	/// Action -> scenario table, filled from the location data (Delineation.SetDefault)
	/// </summary>
	public SceneObjectActions	actions = new SceneObjectActions();

	public virtual void SceneObjectInitialize()
	{
	}

	/// <summary>
	/// Called after the state of the location is loaded
	/// </summary>
	public virtual void SceneObjectSetup()
	{
	}

	public virtual void SceneObjectUpdate()
	{
	}

	/// <summary>
	/// Play the animation with this name hash
	/// </summary>
	/// <returns>the duration of the animation</returns>
	public virtual float PlayAnimation(int animationId)
	{
		return 0.0f;
	}

	/// <summary>
	/// Skip a skippable animation; true if skipped
	/// </summary>
	public virtual bool SkipAnimation()
	{
		return false;
	}

	/// <summary>
	/// True while the animation is still playing
	/// </summary>
	public virtual bool ListenAnimation()
	{
		return false;
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Place the object at a point of the world, keeping its depth
	/// </summary>
	public void SetPos(Vector2 pos)
	{
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}

	/// <summary>
	/// The locator's position, else the object's own
	/// </summary>
	public Vector2 getLocatorPos()
	{
		return locator != null ? locator.transform.position : transform.position;
	}

	/// <summary>
	/// The "feet" of the object: its position
	/// </summary>
	public Vector2 GetBottomPos()
	{
		return transform.position;
	}

	public float GetZOrderBias()
	{
		return zOrderBias;
	}

	/// <summary>
	/// Find an object by a path from this one ("a/b", "..", "../x", "../" is the parent), names without regard to case
	/// </summary>
	/// <returns>its component T, or default when the object or the component is missing</returns>
	public T GetObject<T>(string path)
	{
		Transform current = transform;
		foreach (string part in path.Split('/'))
		{
			if (string.IsNullOrEmpty(part))
			{
				continue;
			}
			if (".." == part)
			{
				current = current.parent;
			}
			else
			{
				Transform found = null;
				for (int i = 0; i < current.childCount; i++)
				{
					if (Utils.CompareNoCase(current.GetChild(i).name, part))
					{
						found = current.GetChild(i);
						break;
					}
				}
				current = found;
			}
			if (null == current)
			{
				return default(T);
			}
		}
		return current.GetComponent<T>();
	}
}
