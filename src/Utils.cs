/*
 * Static helpers used across the game: screen size, draw ordering of scene children, UI text
 * refresh, file loading and rotating backups, sprite selection by name prefix, easing and
 * interpolation math, seeded deterministic pseudo-random values, prefix string tests and bit flags
 * on a uint. The helpers mostly stand alone. OrderObjects relies on SetOrder, AssignSprites relies
 * on CompareSpriteName and the int Min and Max, and the prefab finders share CreatePrefabInstance.
 */
using System.IO;
using UnityEngine;

// вспомогательный класс
public class Utils
{
	public static float GetRealSizeScreen()
	{
		// The diagonal in pixels divided by dots per inch gives the diagonal in inches.
		var diag = Mathf.Sqrt (Screen.width * Screen.width + Screen.height * Screen.height);
		return diag / Screen.dpi;
	}

	private static void SetOrder(string sortingLayerName, int order, GameObject gameObject)
	{
		var videoObject = gameObject.GetComponent<VideoSceneObject>();
		if (null != videoObject)
		{
			videoObject.sortingLayerName = sortingLayerName;
			videoObject.sortingOrder = order;
		}

		Renderer renderer = null;
		// Objects with a ControllerObject draw through a child named model, so that child's
		// renderer gets the order instead.
		if (null != gameObject.GetComponent<ControllerObject>())
			renderer = gameObject.transform.FindChild("model").gameObject.GetComponent<Renderer>();
		else
			renderer = gameObject.GetComponent<Renderer>();
		if (null != renderer)
		{
			renderer.sortingLayerName = sortingLayerName;
			renderer.sortingOrder = order;
		}
	}

	public static void OrderObjects(string sortingLayerName, int step, Transform transform, ref int level)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i).gameObject;
			// Only children with one of these components take a slot. Level is shared by reference
			// across the whole recursive walk, so numbering follows depth-first order: with step
			// 10 the third match gets z -0.03 and sorting order 30, drawing over earlier ones.
			if (null != child.GetComponent<UIControl>() || null != child.GetComponent<PolygonCollider2D>() || null != child.GetComponent<SpriteRenderer>() || null != child.GetComponent<VideoSceneObject>())
			{
				level++;

				var temp = child.transform.position;
				temp.z = -0.01f * level;
				child.transform.position = temp;
				SetOrder(sortingLayerName, level * step, child);
			}
			// The subtree under a ControllerObject is not ordered further.
			if (null == child.GetComponent<ControllerObject>())
				OrderObjects(sortingLayerName, step, child.transform, ref level);
		}
	}

	private static void UpdateText(Transform transform)
	{
		if (null == transform)
			return;
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i).gameObject;
			var uiControl = child.GetComponent<UIControl>() as UIControl;
			if (null != uiControl)
				uiControl.UpdateText();
			UpdateText(child.transform);
		}
	}

	public static void UpdateText()
	{
		// Refreshes every UIControl anywhere under the object named ui; nothing happens if that
		// object is absent.
		var go = GameObject.Find("ui");
		if (null != go)
			UpdateText(go.transform);
	}

	public static string LoadFileFromStreamingAssets(string filePath)
	{
		string fullFilePath = System.IO.Path.Combine(Application.streamingAssetsPath, filePath);
		string result;
		// A URL-style path is read with WWW, busy-waiting until the download completes, so the
		// caller blocks; any other path is read directly from disk.
		if (fullFilePath.Contains("://"))
		{
        	WWW www = new WWW(fullFilePath);
        	while (!www.isDone)
        	{
        	}
        	result = www.text;
		}
		else
		{
			result = System.IO.File.ReadAllText(fullFilePath);
		}
		return result;
	}
	
	public static int GetNumLinesInTextFile(string fileName)
	{
		FileInfo sourceFile = new FileInfo(fileName);
		StreamReader reader = sourceFile.OpenText();
		
		int numLines = 0;
		while(true)
		{
			var nextLine = reader.ReadLine();
			if (nextLine == null)
				break;
			
			nextLine = nextLine.Trim();
			// Blank or whitespace-only lines are not counted.
			if(nextLine.Length == 0)
				continue;
			numLines++;
		}
		reader.Close();
		return numLines;
	}
	
	public static Rect GetSpriteUV(Sprite sprite)
	{
		Rect uv = sprite.rect;
		// Converts the pixel rect to 0–1 texture coordinates: x 64 and width 32 on a 256-wide
		// texture give 0.25 and 0.125.
		uv.x /= sprite.texture.width;
		uv.width /= sprite.texture.width;
		uv.y /= sprite.texture.height;
		uv.height /= sprite.texture.height;

		return uv;
	}

	public static bool CompareSpriteName(string spriteName, string referenceName)
	{
		if (string.IsNullOrEmpty(spriteName) || spriteName.IndexOf('_') < 0)
		{
			Debug.LogWarningFormat("Utils.CompareSpriteName: spriteName {0} is not valid", spriteName);
			return false;
		}
		// Compares only the part before the first underscore: hero_01 matches hero, while a name
		// without an underscore logs a warning and fails.
		var temp = spriteName.Remove(spriteName.IndexOf('_'));
		
		if(temp == referenceName)
		{
			return true;
		}
		return false;
	}

	public static void AssignSprites(Sprite[] allSprites, ref Sprite[] sprites, string name, int firstSprite, int maxSprites)
	{
		sprites = null;
		if(allSprites == null)
		{
			return;
		}

		// The window is firstSprite up to but not including firstSprite + maxSprites, clipped to
		// the array; a maxSprites of zero or less means up to the end.
		var startIdx = Max(0, firstSprite);
		var endIdx = firstSprite + maxSprites;
		if (maxSprites <= 0)
			endIdx = firstSprite + allSprites.Length;
		endIdx = Min(endIdx, allSprites.Length);
		var list = new System.Collections.Generic.List<Sprite> ();
		if (string.IsNullOrEmpty(name))
		{
			for (int i = startIdx; i < endIdx; i++)
				list.Add(allSprites[i]);
		}
		else
		{
			// With a name, the window counts only matching sprites: name hero, firstSprite 1 and
			// maxSprites 2 pick the second and third hero sprites in array order.
			var count = 0;
			for (int i = 0; i < allSprites.Length; i++)
			{
				if( Utils.CompareSpriteName(allSprites[i].name, name))
				{
					if (count >= endIdx)
						break;
					if (count >= startIdx)
						list.Add(allSprites[i]);
					count++;
				}
			}
		}
		sprites = list.ToArray ();
	}

	/// <summary>
	/// Quadratic ease-in-out on 0–1: 0.25 maps to 0.125, 0.5 to 0.5 and 0.75 to 0.875.
	/// </summary>
	public static float Delinearize(float t)
	{
		t *= 2.0f;
		if (t < 1.0f)
		{
			t = t * t;
		}
		else
		{
			t = 2.0f - t;
			t = t * t;
			t = 1.0f + (1.0f - t);
		}
		t *= 0.5f;
		return t;
	}

	public static float Lerp(float a, float b, float t)
	{
		return a * (1.0f - t) + b * t;
	}

	public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
	{
		return a * (1.0f - t) + b * t;
	}

	public static float Saturate (float a)
	{
		return a <= 0.0f ? 0.0f : a >= 1.0f ? 1.0f : a;
	}

	public static float Min(float a, float b)
	{
		return a <= b ? a : b;
	}

	public static float Max(float a, float b)
	{
		return a >= b ? a : b;
	}

	public static float Clamp(float v, float a, float b)
	{
		// The lower bound is checked first, so this expects a <= b.
		return v <= a ? a : v >= b ? b : v;
	}

	public static int Min(int a, int b)
	{
		return a <= b ? a : b;
	}
	
	public static int Max(int a, int b)
	{
		return a >= b ? a : b;
	}
	
	public static int Clamp(int v, int a, int b)
	{
		return v <= a ? a : v >= b ? b : v;
	}

	public static void Swap<T> (ref T a, ref T b)
    {
		T c = a;
		a = b;
		b = c;
    }

    /// <summary>
    /// Returns the dot product of u and v
    /// </summary>
    public static float DotProduct2(Vector2 u, Vector2 v)
    {
        return u.x * v.x + u.y * v.y;
    }

    /// <summary>
    /// Returns the point of the segment closest to the given point
    /// </summary>
    public static Vector2 PointToSegmentProject2(Vector2 point, Vector2 start, Vector2 end)
    {
        Vector2 v = end - start;
        Vector2 w = point - start;

        float c1 = DotProduct2(w, v);
        // A c1 at or below zero means the point projects before start, and c2 <= c1 means it
        // projects past end. Example: segment (0,0)–(10,0) and point (3,5) give c1 30 and c2 100,
        // so b is 0.3 and the result is (3,0). A zero-length segment returns start.
        if (c1 <= Mathf.Epsilon)
        {
            return start;
        }

        float c2 = DotProduct2(v, v);
        if (c2 <= c1)
        {
            return end;
        }
        float b = c1 / c2;
        return start + v * b;
    }

    public static GameObject CreatePrefabInstance(string name)
    {
        var prefab = Resources.Load(name);
        if (null != prefab)
        {
            // Instances are placed at the origin with no rotation; the result is null if the
            // resource is missing or is not a GameObject.
            return Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        }
        return null;
    }
    public static T CreatePrefabInstance<T>(string name)
    {
        var go = CreatePrefabInstance(name);
        if (null != go)
        {
            var instance = go.GetComponent<T>();
            return instance;
        }
        return default(T);
    }
    public static GameObject FindOrCreatePrefabInstance(string name)
    {
        // An existing object with this name is reused before a new instance is made.
        var go = GameObject.Find(name);
        if (null != go)
            return go;
        return CreatePrefabInstance(name);
    }
    public static T FindOrCreatePrefabInstance<T>(string name)
    {
        var go = GameObject.Find(name);
        if (null != go)
            return go.GetComponent<T>();
        return CreatePrefabInstance<T>(name);
    }

	public static GameObject FindGameObject(string name, GameObject parentObject)
	{
		// Looks at direct children only, matching the exact name.
		for (int i = 0; i < parentObject.transform.childCount; i++)
		{
			if (name == parentObject.transform.GetChild(i).gameObject.name)
				return parentObject.transform.GetChild(i).gameObject;
		}
		return null;
	}

	public static GameObject FindOrCreatePrefabInstance(string name, GameObject parentObject)
	{
		var go = FindGameObject (name, parentObject);
		if (null == go)
		{
			go = CreatePrefabInstance (name);
			if (null != go)
				go.transform.parent = parentObject.transform;
		}
		return go;
	}

    public static void BackupFile(string path, string name, string ext, int maxFilesToStore)
    {
        if (!File.Exists(path + name + ext))
            return;

        // Backups are named name01, name02 and so on, padded to two digits below 10. The file
        // moves to the first free slot. When all maxFilesToStore slots are taken, the oldest
        // quarter (at least one) is deleted, the rest shift down, and the file takes the first
        // freed slot after them. Example with 8: 01 and 02 are deleted, 03–08 become 01–06, and
        // the file becomes 07.
        var maxMovingFiles = maxFilesToStore / 4;
        maxMovingFiles = Max(1, maxMovingFiles);
        for (var i = 0; i <= maxFilesToStore; i++)
        {
            if (i == maxFilesToStore)
            {
                for (var j = 0; j < maxMovingFiles; j++)
                {
                    var indexText = (j + 1 < 10 ? "0" : string.Empty) + (j + 1);
                    File.Delete(path + name + indexText + ext);
                }
                for (var j = maxMovingFiles; j < maxFilesToStore; j++)
                {
                    var indexText = (j + 1 < 10 ? "0" : string.Empty) + (j + 1);
                    var backupPath = path + name + (((j - maxMovingFiles + 1) < 10) ? "0" : string.Empty) + (j - maxMovingFiles + 1) + ext;
                    File.Move(path + name + indexText + ext, backupPath);
                }
                i = maxFilesToStore - maxMovingFiles;
                var indexText_ = (i + 1 < 10 ? "0" : string.Empty) + (i + 1);
                var backupPath_ = path + name + indexText_ + ext;
                File.Move(path + name + ext, backupPath_);
                return;
            }
            else
            {
                var indexText = (i + 1 < 10 ? "0" : string.Empty) + (i + 1);
                var backupPath = path + name + indexText + ext;
                if (!File.Exists(backupPath))
                {
                    File.Move(path + name + ext, backupPath);
                    return;
                }
            }
        }
    }

    public static int ConstRandom(int value, int seed)
    {
        seed += seed * 57;
        seed = (seed << 13) ^ seed;
        // Integer arithmetic wraps, and the mask keeps the result non-negative; dividing by 2^30
        // and then by 2 scales it to about 0–1 before it is multiplied by value. A given seed and
        // value always give the same result, and Min caps float rounding at value.
        var int32Value = ((seed * (seed * seed * 15731 + 789221) + 1376312589) & 0x7fffffff);
        var res = (int)((int32Value / 1073741824.0f) / 2.0f * value);
        res = Min(res, value);
        return res;
    }

    public static float ConstRandomFloat(float value, int seed)
    {
        seed += seed * 57;
        seed = (seed << 13) ^ seed;
        var int32Value = ((seed * (seed * seed * 15731 + 789221) + 1376312589) & 0x7fffffff);
        var res = (int32Value / 1073741824.0f) / 2.0f * value;
        res = Min(res, value);
        return res;
    }

    public static float ConstRandomFloat2(float value, int seed)
    {
        seed += seed * 57;
        seed = (seed << 13) ^ seed;
        var int32Value = ((seed * (seed * seed * 15731 + 789221) + 1376312589) & 0x7fffffff);
        var res = (int32Value / 1073741824.0f) / 2.0f * value;
        // Maps the 0-to-value result onto the range -value to value.
        return res * 2 - value;
    }

    /// <summary>
    /// Позволяет получить сходящуюся к крайнему значению кривую.
    /// </summary>
    public static float ShakeTwice(float attenuation, float range)
    {
        // Scales by 1 + range, folds values above 1 back down, then folds up again anything below
        // 1 - range/2. With range 0.4, input 0.5 gives 0.7, 0.8 gives 0.88 and 1.0 gives 1.0, so
        // the curve reaches 1, dips to 0.8 and returns to 1.
        attenuation *= 1.0f + range;
        if (attenuation > 1.0f)
        {
            attenuation = 1.0f - (attenuation - 1.0f);
            if (attenuation < 1.0f - range * 0.5f)
                attenuation = 1.0f - range * 0.5f + (1.0f - range * 0.5f - attenuation);
        }
        return attenuation;
    }

    public static bool CompareN(string a, string subString)
    {
        // Prefix test: two empty or null strings count as equal, but when only one is empty the
        // test never matches.
        if(string.IsNullOrEmpty(a) || string.IsNullOrEmpty(subString))
        {
            if(string.IsNullOrEmpty(a) && string.IsNullOrEmpty(subString))
                return true;
            return false;
        }
        if(subString.Length > a.Length)
            return false;

        return subString == a.Substring(0, subString.Length);
    }

	public static bool CompareNoCase(string a, string b)
	{
		return a.Equals(b, System.StringComparison.InvariantCultureIgnoreCase);
	}

	public static bool ReadBit(uint number, int n)
	{
		return 0 != (number & (1 << n));
	}
	
	public static void RaiseBit(ref uint number, int n)
	{
		// The bit position is masked to the range 0–31.
		number |= (uint)(1 << (n & 31));
	}
	
	public static void ClearBit(ref uint number, int n)
	{
		number &= ~(uint)(1 << (n & 31));
	}
}
