using System.Collections.Generic;
using UnityEngine;
using Assets.Project.Scripts.Base.Scene;
using Assets.Project.Scripts.Base.Scene.Delineation;

/// <summary>
/// Character led by the player (petka, vasly, ...). Its sprite and animations are on the child "model"
/// (an AnimatedSceneObject with the animations named as AnimationBase: W_* walking, F/FL/FR/B standing, S_* speaking).
/// </summary>
public class ControllerObject : SceneObject
{
	/// <summary>
	/// Walking speed, world units per second
	/// </summary>
	public float					speed = 2.0f;

	/// <summary>
	/// Scenarios played for an action when the object has none (from the character's entry in AllLocations)
	/// </summary>
	public SceneObjectActions		defaultActions = new SceneObjectActions();

	private BaseAnimatedSceneObject	model = null;

	private bool					moving = false;
	private Vector2					moveFrom;
	private Vector2					moveTo;
	private float					moveStartTime = 0.0f;
	private float					moveTime = 0.0f;
	private AnimationBase			walk = AnimationBase.W_S;
	private AnimationBase			face = AnimationBase.F;
	private bool					speaking = false;
	// animation played by PlayAnimation, 0 when none
	private int						action = 0;

	public override void SceneObjectInitialize()
	{
		base.SceneObjectInitialize();
		model = GetObject<BaseAnimatedSceneObject>("model");
		if (null != model)
		{
			model.SceneObjectInitialize();
		}
		Delineation delineation = new Delineation();
		delineation.LoadList("AllLocations");
		delineation.SetDefault(defaultActions, name);
		UpdateAnimation();
	}

	public override void SceneObjectSetup()
	{
		if (null != model)
		{
			model.SceneObjectSetup();
		}
	}

	public override void SceneObjectUpdate()
	{
		base.SceneObjectUpdate();
		if (moving)
		{
			float t = moveTime > 0.0f ? (Main.instance.TimeSinceAppStart() - moveStartTime) / moveTime : 1.0f;
			if (t >= 1.0f)
			{
				SetPos(moveTo);
				moving = false;
				UpdateAnimation();
			}
			else
			{
				SetPos(Utils.Lerp(moveFrom, moveTo, t));
			}
		}
		if (null != model)
		{
			if (model.gameObject.activeSelf)
			{
				model.SceneObjectUpdate();
			}
			// the played animation is over: back to walking, speaking or standing
			if ((0 != action) && !model.ListenAnimation())
			{
				action = 0;
				UpdateAnimation();
			}
		}
	}

	/// <summary>
	/// Walk in a straight line to the point, pulled into the walk zones of the location
	/// </summary>
	/// <returns>the walk time</returns>
	public float MoveTo(Vector3 target)
	{
		Vector2 to = PullIntoZones(target);
		Vector2 from = transform.position;
		float distance = (to - from).magnitude;
		moveFrom = from;
		moveTo = to;
		moveStartTime = Main.instance.TimeSinceAppStart();
		moveTime = distance / speed;
		moving = distance > Mathf.Epsilon;
		action = 0;
		if (moving)
		{
			walk = WalkDirection(to - from);
			face = Face(walk);
		}
		UpdateAnimation();
		return moving ? moveTime : 0.0f;
	}

	/// <summary>
	/// Stop walking and animating; jumpToEnd puts the character at the end of its walk
	/// </summary>
	public void Stop(bool jumpToEnd)
	{
		if (moving && jumpToEnd)
		{
			SetPos(moveTo);
		}
		moving = false;
		action = 0;
		UpdateAnimation();
	}

	/// <summary>
	/// Turn to a direction: an AnimationBase value or the hash of its name (F, FL, FR, B; a walk or speak direction turns the same way)
	/// </summary>
	public void Direction(int direction)
	{
		foreach (AnimationBase a in System.Enum.GetValues(typeof(AnimationBase)))
		{
			if ((int)a == direction || a.ToString().GetHashCode() == direction)
			{
				face = Face(a);
				break;
			}
		}
		UpdateAnimation();
	}

	public void Speak()
	{
		speaking = true;
		UpdateAnimation();
	}

	public void SpeakStop()
	{
		speaking = false;
		UpdateAnimation();
	}

	/// <summary>
	/// True while the character just stands
	/// </summary>
	public bool isNoAnimation()
	{
		return !moving && !speaking && (0 == action);
	}

	public override float PlayAnimation(int animationId)
	{
		if (!HasAnimation(animationId))
		{
			return 0.0f;
		}
		action = animationId;
		return model.PlayAnimation(animationId);
	}

	public override bool SkipAnimation()
	{
		if ((0 != action) && model.SkipAnimation())
		{
			action = 0;
			UpdateAnimation();
			return true;
		}
		return false;
	}

	public override bool ListenAnimation()
	{
		return (0 != action) && model.ListenAnimation();
	}

	private bool HasAnimation(int animationId)
	{
		if (null != model)
		{
			foreach (BaseAnimatedSceneObject.Animation animation in model)
			{
				if (animation.name.GetHashCode() == animationId)
				{
					return true;
				}
			}
		}
		return false;
	}

	// Walking, speaking or standing animation of the current direction, when the model has it
	private void UpdateAnimation()
	{
		if (0 != action)
		{
			return;
		}
		AnimationBase animation = moving ? walk : speaking ? SpeakDirection(face) : face;
		int animationId = animation.ToString().GetHashCode();
		if (HasAnimation(animationId) && model.GetCurrentAnimation() != animationId)
		{
			model.PlayAnimation(animationId);
		}
	}

	private static AnimationBase WalkDirection(Vector2 direction)
	{
		// 8 sectors of 45 degrees counter-clockwise from east
		AnimationBase[] walks = { AnimationBase.W_E, AnimationBase.W_NE, AnimationBase.W_N, AnimationBase.W_NW, AnimationBase.W_W, AnimationBase.W_SW, AnimationBase.W_S, AnimationBase.W_SE };
		float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		int sector = (int)Mathf.Floor(angle / 45.0f + 0.5f);
		return walks[(sector + walks.Length) % walks.Length];
	}

	private static AnimationBase Face(AnimationBase direction)
	{
		switch (direction)
		{
			case AnimationBase.FL:
			case AnimationBase.S_FL:
			case AnimationBase.W_W:
			case AnimationBase.W_SW:
				return AnimationBase.FL;
			case AnimationBase.FR:
			case AnimationBase.S_FR:
			case AnimationBase.W_E:
			case AnimationBase.W_SE:
				return AnimationBase.FR;
			case AnimationBase.B:
			case AnimationBase.S_B:
			case AnimationBase.W_N:
			case AnimationBase.W_NE:
			case AnimationBase.W_NW:
				return AnimationBase.B;
		}
		return AnimationBase.F;
	}

	private static AnimationBase SpeakDirection(AnimationBase face)
	{
		switch (face)
		{
			case AnimationBase.FL:
				return AnimationBase.S_FL;
			case AnimationBase.FR:
				return AnimationBase.S_FR;
			case AnimationBase.B:
				return AnimationBase.S_B;
		}
		return AnimationBase.S_F;
	}

	// The point itself when it is in a walk zone, else the nearest point on a zone edge
	private Vector2 PullIntoZones(Vector2 point)
	{
		List<PolygonCollider2D> zones = Main.scene.GetZoneColliders();
		Vector2 nearest = point;
		float minDist = -1.0f;
		foreach (PolygonCollider2D zone in zones)
		{
			if (zone.OverlapPoint(point))
			{
				return point;
			}
			Vector2 local = zone.transform.InverseTransformPoint(new Vector3(point.x, point.y, 0.0f));
			for (int p = 0; p < zone.pathCount; p++)
			{
				Vector2[] path = zone.GetPath(p);
				for (int i = 0; i < path.Length; i++)
				{
					Vector2 onEdge = zone.transform.TransformPoint(Utils.PointToSegmentProject2(local, path[i], path[(i + 1) % path.Length]));
					float dist = (onEdge - point).sqrMagnitude;
					if ((minDist < 0.0f) || (dist < minDist))
					{
						minDist = dist;
						nearest = onEdge;
					}
				}
			}
		}
		return nearest;
	}
}
