/*
 * Turns one typed line into simulated player input or a text view of the screen, and returns
 * everything printed, including log lines. Execute swaps Host.log for a buffer while Run works,
 * then restores the old logger. Run splits the line into words, then sets the pointer position,
 * axes, pointer events or the pause state on Host and advances frames of frameTime. Pointer
 * targets come from Point, either as pixel coordinates or as a slash path resolved by Find and
 * projected through Camera.main. Look walks the camera's children and "Things", printing each
 * active object that shows text, a sprite or a video frame, then the labels.
 */
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One typed line: the input a player gives Unity (pointer, buttons, axes, time, focus) and a look
/// at the screen. Returns what the line prints, the log included.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Length of each simulated frame step; a press spans two steps, so it takes 0.04 seconds.
	/// </summary>
	public const float frameTime = 0.02f;

	/// <summary>Set by the line "quit".</summary>
	public static bool quit;

	public static string Execute(string line)
	{
		var output = new StringBuilder();
		var log = Host.log;
		// Keeps the old logger so it can be put back; until then every log line goes into the same
		// buffer as the command's own output.
		Host.log = text => output.AppendLine(text);
		try
		{
			Run(line, output);
		}
		finally
		{
			// In finally, so an exception from Run still restores the previous logger before it
			// propagates.
			Host.log = log;
		}
		return output.ToString();
	}

	static void Run(string line, StringBuilder output)
	{
		// Runs of spaces and tabs count as one separator, so "  tap   10 20" gives three words; a
		// blank line returns without printing the usage line.
		var words = line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;

		Vector3 point;
		float value;
		// Cases that return skip the usage line below; cases that break on missing or unparsable
		// arguments fall through to it.
		switch (words[0])
		{
		case "tap":
			// Point has already printed its own message, so this returns instead of breaking,
			// which avoids a second usage line.
			if (!Point(words, output, out point))
				return;
			Host.mousePosition = point;
			// In mobile mode, a tap is a PointerDown and a PointerUp, each followed by a frame;
			// otherwise it is a one-frame Mouse0 press.
			if (Host.mobile)
			{
				// A touch goes through the EventSystem to the ui's EventTrigger (UIEventHandler).
				Host.Pointer(EventTriggerType.PointerDown);
				Host.Frame(frameTime);
				Host.Pointer(EventTriggerType.PointerUp);
				Host.Frame(frameTime);
			}
			else
				Press("Mouse0", 1);
			return;
		case "rtap":
			if (!Point(words, output, out point))
				return;
			Host.mousePosition = point;
			// rtap always presses Mouse1, even in mobile mode.
			Press("Mouse1", 1);
			return;
		case "move":
			if (!Point(words, output, out point))
				return;
			Host.mousePosition = point;
			Host.Frame(frameTime);
			return;
		case "press":
			if (words.Length < 2)
				break;
			Press(words[1], 1);
			return;
		case "axis":
			// The invariant culture makes "0.5" parse the same in every locale; unlike press, the
			// axis keeps this value after the frame.
			if (words.Length < 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				break;
			Host.SetAxis(words[1], value);
			Host.Frame(frameTime);
			return;
		case "wait":
			if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				break;
			Host.Run(value, frameTime);
			return;
		case "pause":
			Host.SetPause(true);
			Host.Frame(frameTime);
			return;
		case "resume":
			Host.SetPause(false);
			Host.Frame(frameTime);
			return;
		case "look":
			Look(output);
			return;
		case "quit":
			quit = true;
			return;
		}
		output.AppendLine("? tap X Y|PATH, rtap X Y|PATH, move X Y|PATH, press AXIS, axis NAME VALUE, wait SECONDS, pause, resume, look, quit");
	}

	/// <summary>An axis (a button or key) is down for one frame and up the next.</summary>
	static void Press(string axis, float value)
	{
		// The axis reads the value for exactly one frame and 0 from the next frame on, which lets
		// a click register as a single edge.
		Host.SetAxis(axis, value);
		Host.Frame(frameTime);
		Host.SetAxis(axis, 0);
		Host.Frame(frameTime);
	}

	/// <summary>Screen pixels "X Y", or the centre on screen of the object at PATH.</summary>
	static bool Point(string[] words, StringBuilder output, out Vector3 point)
	{
		float x, y;
		point = Vector3.zero;
		// Two numbers mean pixels; otherwise the second word is taken as a path, so "tap 10 abc"
		// looks up an object named "10".
		if (words.Length >= 3
			&& float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			point = new Vector3(x, y, 0);
			return true;
		}
		if (words.Length < 2)
		{
			output.AppendLine("? " + words[0] + " X Y|PATH");
			return false;
		}
		var go = Find(words[1]);
		if (null == go)
		{
			output.AppendLine("not found: " + words[1]);
			return false;
		}
		// WorldToScreenPoint puts the depth from the camera in z; it is zeroed so the point is a
		// plain pixel position.
		point = Camera.main.WorldToScreenPoint(Centre(go));
		point.z = 0;
		return true;
	}

	/// <summary>The first name is found among the active objects, the rest among the children (any case).</summary>
	public static GameObject Find(string path)
	{
		// Each later segment takes the first child whose name matches; if no child matches, go
		// becomes null and the loop stops, so a bad segment anywhere yields null.
		var names = path.Split('/');
		var go = GameObject.Find(names[0]);
		for (int n = 1; n < names.Length && null != go; n++)
		{
			var parent = go.transform;
			go = null;
			for (int c = 0; c < parent.childCount; c++)
			{
				if (Utils.CompareNoCase(parent.GetChild(c).name, names[n]))
				{
					go = parent.GetChild(c).gameObject;
					break;
				}
			}
		}
		return go;
	}

	static Vector3 Centre(GameObject go)
	{
		// The collider's centre is used when there is one; for a walking character, whose box sits
		// 0.8 above the feet, this aims at the body rather than the pivot.
		var collider = go.GetComponent<PolygonCollider2D>();
		if (null != collider)
			return collider.bounds.center;
		return go.transform.position;
	}

	//------------------------------------------------------------------------
	//  look: the objects shown under the camera and under Things, and the labels drawn

	static void Look(StringBuilder output)
	{
		// The time is printed with two decimals, e.g. "time 1.50".
		output.AppendLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
			+ string.Format(CultureInfo.InvariantCulture, ", time {0:0.00}", Time.time));
		if (null != Camera.main)
			for (int c = 0; c < Camera.main.transform.childCount; c++)
				List(Camera.main.transform.GetChild(c), "", output);
		var things = GameObject.Find("Things");
		if (null != things)
			List(things.transform, "", output);
		// Empty labels and consecutive repeats are skipped, so "a", "a", "b", "a" prints a, b, a.
		string last = null;
		foreach (string label in Host.labels)
		{
			if (string.IsNullOrEmpty(label) || label == last)
				continue;
			last = label;
			output.AppendLine("label \"" + label.Replace("\n", "\\n") + "\"");
		}
	}

	static void List(Transform transform, string path, StringBuilder output)
	{
		// An inactive object hides its whole subtree, because the return comes before the children
		// are visited.
		if (!transform.gameObject.activeSelf)
			return;
		path += transform.name;
		// Text takes priority over a sprite, and a sprite over a video frame; children are visited
		// whether or not this object printed a line.
		string shows = null;
		var textMesh = transform.GetComponent<TextMesh>();
		var spriteRenderer = transform.GetComponent<SpriteRenderer>();
		var video = transform.GetComponent<VideoSceneObject>();
		if (null != textMesh && !string.IsNullOrEmpty(textMesh.text))
			shows = "\"" + textMesh.text.Replace("\n", "\\n") + "\"";
		else if (null != spriteRenderer && spriteRenderer.enabled && null != spriteRenderer.sprite)
			shows = "sprite " + spriteRenderer.sprite.name;
		else if (null != video && 0 != video.GetCurrentAnimation())
			shows = "video frame " + video.GetCurrentFrame();
		if (null != shows)
		{
			var screen = Camera.main.WorldToScreenPoint(Centre(transform.gameObject));
			// The screen position is rounded to whole pixels, e.g. "Things/key (740,100) sprite
			// key".
			output.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0},{2:0}) {3}", path, screen.x, screen.y, shows));
		}
		for (int c = 0; c < transform.childCount; c++)
			List(transform.GetChild(c), path + "/", output);
	}
}
