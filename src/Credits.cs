/// <summary>
/// Plays child screens named screen1, screen2 and so on in sequence, with its own audio track.
/// Begin counts and hides the screens. Each SceneObjectUpdate then advances a time value at the
/// current screen's frameRate, and when it reaches 1 the next screen is shown and its animated
/// children, including those under content, play PLAY. A tap sets time to 1 to jump ahead, and
/// after the last screen the panel hides, stopping the audio.
/// </summary>
public class Credits : UIControl
{
	private int numFrames;
	private int currentFrame;
	private float time;
	public override void Show(bool show, bool attenuate = true)
	{
		base.Show(show, attenuate);
		if(false == show)
		{
			GetComponent<UnityEngine.AudioSource>().Stop();	
		}
		else
		{
			GetComponent<UnityEngine.AudioSource>().volume = Main.instance.SettingsGetVolume();
			GetComponent<UnityEngine.AudioSource>().Play();
		}
	}
	public void Begin(bool skipQuitScreen)
	{
		numFrames = 0;
		currentFrame = -1;
		// Starting at 0 instead of -1 makes the first advance go straight to screen2, so screen1
		// is skipped.
		if(skipQuitScreen)
		{
			currentFrame++;
		}
		for(;;)
		{
			if(null == GetControl("screen" + (numFrames + 1)))
			{
				break;
			}
			numFrames++;
		}
		for(int a = 0; a < numFrames; a++)
		{
			GetControl("screen" + (a + 1)).Show(false, false);
		}
		time = 1.0f;
		Show(true, false);
	}
	public override void SceneObjectUpdate ()
	{
		base.SceneObjectUpdate ();
		
		if(false == Visible)
		{
			return;
		}
		
		// The exact comparison works because the clamp below sets time to exactly 1.0 once it
		// overshoots.
		if(1.0f == time)
		{
			if(currentFrame + 1 >= numFrames)
			{
				Show(false);
				return;
			}
			if(currentFrame >= 0)
			{
				GetControl("screen" + (currentFrame + 1)).Show(false);
			}
			currentFrame++;
			time = 0.0f;
			GetControl("screen" + (currentFrame + 1)).Show(true);
			UIControl walk = GetControl("screen" + (currentFrame + 1));
			for(int c = 0; c < walk.transform.childCount; c++)
			{
				AnimatedSceneObject child = walk.transform.GetChild(c).GetComponent<AnimatedSceneObject>();
				if(null != child)
				{
					child.PlayAnimation("PLAY".GetHashCode());
				}
			}
			walk = walk.GetControl("content");
			if(null != walk)
			{
				for(int c = 0; c < walk.transform.childCount; c++)
				{
					AnimatedSceneObject child = walk.transform.GetChild(c).GetComponent<AnimatedSceneObject>();
					if(null != child)
					{
						child.PlayAnimation("PLAY".GetHashCode());
					}
				}
			}
		}
		
		
		if(currentFrame >= 0 && currentFrame < numFrames)
		{
			CreditsScreen screen = GetControl<CreditsScreen>("screen" + (currentFrame + 1));
			// With the default frameRate of 0.5, time reaches 1 after about two seconds.
			time += UnityEngine.Time.smoothDeltaTime * screen.frameRate;
			if(screen.scroll > 0.0f)
			{
				UnityEngine.Vector3 pos = screen.GetControl("content").gameObject.transform.localPosition;
				// Content rises to scroll times the renderer height by the end of the screen; for
				// example, scroll 2 moves it two heights.
				pos.y = time * screen.scroll * screen.GetComponent<UnityEngine.Renderer>().bounds.size.y;
				screen.GetControl("content").gameObject.transform.localPosition = pos;
			}
		}
		
		time = Utils.Clamp(time, (UnityEngine.Mathf.Epsilon), 1.0f);
	}
	public override void UpdateText()
	{
		base.UpdateText();
		
		// Shows the RUS or ENG child of every screen to match the language; a screen lacking
		// either child is left as it is.
		bool russian = Main.Lang.RU == Main.instance.language;
		for(int a = 0;;a++)
		{
			if(null == GetControl("screen" + (a + 1)))
			{
				break;
			}
			UIControl ruspic = GetControl("screen" + (a + 1) + "/" + "RUS");
			UIControl engpic = GetControl("screen" + (a + 1) + "/" + "ENG");
			
			if(null != ruspic)
			{
				ruspic.Show(russian, false);
			}
			if(null != engpic)
			{
				engpic.Show(!russian, false);
			}
		}
	}
	
	public void Skip()
	{
		time = 1.0f;
	}
	
	public override bool OnUIEvent(string eventName)
	{
		return(false);
	}
	
	public override bool OnTapHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		Skip();
		return(true);
	}
}
