// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Bounds bounds { get { return Bounds.Of(WorldPoints(), transform.position); } }
		public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && Contains(point); }
		internal virtual bool Contains(Vector2 point) { return false; }
		internal virtual IEnumerable<Vector3> WorldPoints() { yield break; }
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			isTrigger = ((Collider2D)src).isTrigger;
		}
	}

	// Paths are in local space; a point is inside when it crosses the paths an odd number of times (paths inside paths are holes).
	public class PolygonCollider2D : Collider2D
	{
		List<Vector2[]> paths = new List<Vector2[]>();
		public int pathCount
		{
			get { return paths.Count; }
			set
			{
				while (paths.Count < value)
					paths.Add(new Vector2[0]);
				if (paths.Count > value)
					paths.RemoveRange(value, paths.Count - value);
			}
		}
		public Vector2[] points { get { return paths.Count > 0 ? GetPath(0) : new Vector2[0]; } set { SetPath(0, value); } }
		public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }
		public void SetPath(int index, Vector2[] points)
		{
			if (index >= paths.Count)
				pathCount = index + 1;
			paths[index] = (Vector2[])points.Clone();
		}
		// Unity outlines the sprite; the stand-in takes the sprite's box (a unit box without a sprite)
		internal void InitShape()
		{
			var sr = GetComponent<SpriteRenderer>();
			var b = sr != null && sr.sprite != null ? sr.sprite.bounds : new Bounds(Vector3.zero, new Vector3(1, 1, 0));
			paths.Clear();
			paths.Add(new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.max.y) });
		}
		internal override bool Contains(Vector2 point)
		{
			Vector2 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			bool inside = false;
			foreach (var path in paths)
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				{
					Vector2 a = path[i], b = path[j];
					if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
						inside = !inside;
				}
			return inside;
		}
		internal override IEnumerable<Vector3> WorldPoints()
		{
			foreach (var path in paths)
				foreach (var p in path)
					yield return transform.TransformPoint(p);
		}
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
		{
			base.CopyFrom(src, map);
			paths = ((PolygonCollider2D)src).paths.Select(p => (Vector2[])p.Clone()).ToList();
		}
	}

	public static class Physics2D
	{
		// every active enabled collider containing the point, by increasing z
		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			var hits = new List<Collider2D>();
			foreach (var g in Engine.SceneObjects())
				foreach (var c in g.components)
				{
					var col = c as Collider2D;
					if (col != null && col.OverlapPoint(point))
						hits.Add(col);
				}
			return hits.OrderBy(c => c.transform.position.z).ToArray();
		}
		public static Collider2D OverlapPoint(Vector2 point)
		{
			var hits = OverlapPointAll(point);
			return hits.Length > 0 ? hits[0] : null;
		}
	}
}
