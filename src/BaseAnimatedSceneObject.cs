/*
 * Drives frame-based animation for scene objects; subclasses store the current animation and
 * supply the animations, frame count and per-frame drawing. Frame position comes either from
 * elapsed time times frameRate or, when an audio clip is set, from the AudioSource's playback
 * fraction. Animations are identified by the hash of their name for lookup and saves.
 * SceneObjectInitialize names the animations and picks a start animation, SceneObjectSetup or
 * OnEnable starts playback through ValidateAnimation, and each SceneObjectUpdate advances the
 * frame and stops audio once playback ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common functionality for animated scene object types
/// </summary>
public class BaseAnimatedSceneObject : SceneObject
{
	/// <summary>
	/// Sequence of animation frames
	/// </summary>
	[System.Serializable]
	public class Animation
	{
		public string	name = null;
		public bool		loop = false;
		public bool		skip = false;
		public AudioClip	audioClip = null;
		public float	frameRate = 8.0f;
	}
	
	/// <summary>
	/// App time at which frame 0 began; the time-driven frame position is (now - startTime) *
	/// frameRate.
	/// </summary>
	private float			startTime = 0;
	public string			startAnimation = null;
	
	/// <summary>
	/// Last frame computed by AdvanceAnimation, or -1 before any. ValidateAnimation uses it to
	/// resume mid-animation, and saves export it.
	/// </summary>
	private int				frameIndex = -1;


	/// <summary>
	/// Iterate through animations
	/// </summary>
	public virtual IEnumerator GetEnumerator()
	{
		return null;
	}

	/// <summary>
	/// the playing animation
	/// </summary>
	public virtual Animation currentAnimation
	{
		get { return null; }
		set { }
	}

	public void OnDisable()
	{
		if (null != currentAnimation)
		{
			InvalidateAnimation();
		}
	}

	public void OnEnable()
	{
		if (null != currentAnimation)
		{
			ValidateAnimation();
		}
	}

	public override void SceneObjectInitialize()
	{
		base.SceneObjectInitialize();

		currentAnimation = null;

		//
		// Give a name to any animations that don't already have one
		//
		for (int animationIndex = 0; ; animationIndex++)
		{
			Animation anim = GetAnimation(animationIndex);
			if (null == anim)
			{
				break;
			}

			if (string.IsNullOrEmpty(anim.name))
			{
				anim.name = "unnamed" + animationIndex;
			}
		}

		//
		// Look for hash conflicts in animation names
		//
		for (int animationIndex1 = 0; ; animationIndex1++)
		{
			Animation anim1 = GetAnimation(animationIndex1);
			if (null == anim1)
			{
				break;
			}

			for (int animationIndex2 = animationIndex1 + 1; ; animationIndex2++)
			{
				Animation anim2 = GetAnimation(animationIndex2);
				if (null == anim2)
				{
					break;
				}

				// Animations are later found by hash alone, so two names with equal hashes cannot
				// be told apart; the clash is only logged.
				if (anim2.name.GetHashCode() == anim1.name.GetHashCode())
				{
					Debug.LogErrorFormat("String hash collision in animation-names ({0},{1}) in {2}", anim1.name, anim2.name, this);
				}
			}
		}

		//
		// Start an initial animation
		//
		if (!string.IsNullOrEmpty(startAnimation))
		{
			Animation animation;
			int			animationId;
			// A value that parses as an integer is taken as a list index, so "2" selects the third
			// animation; any other value is matched by name.
			if (int.TryParse(startAnimation, out animationId))
			{
				animation = GetAnimation(animationId);
			}
			else
			{
				animation = FindAnimation(startAnimation);
			}

			if (null != animation)
			{
				AssignAnimation(animation);
			}
		}
	}

    public override void SceneObjectSetup()
	{
		if (currentAnimation != null && gameObject.activeSelf)
		{
			ValidateAnimation();
		}
	}

	public override void SceneObjectUpdate()
	{
		base.SceneObjectUpdate();

		if (null != currentAnimation)
		{
			// currentAnimation stays assigned after the end, so later updates keep showing the
			// clamped last frame.
			if (!AdvanceAnimation())
			{
				InvalidateAnimation();
			}
		}
	}

	// Overridden by each type of animated object
	protected virtual int GetNumFrames()
	{
		return 0;
	}
	protected virtual void ApplyFrame(int frameIndex)
	{ }
	
	// Return false if animation has ended
	private bool IsPlaying()
	{
		if (null == currentAnimation)
		{
			return false;
		}

		if (!currentAnimation.audioClip)
		{
			float	framePos = (Main.instance.TimeSinceAppStart() - startTime) * currentAnimation.frameRate;
			// The end is one frame past the last frame: with 4 frames at 8 fps it comes 5/8 s
			// after startTime, which keeps the last frame visible for a full frame period.
			if (framePos >= (float)(GetNumFrames() + 1))
			{
				if (!currentAnimation.loop)
				{
					return false;
				}
			}
		}
		else
		{
			AudioSource	audioSource = AudioSource(false);
			if (null == audioSource)
			{
				return false;
			}
			
			if (!audioSource.isPlaying || (audioSource.time + Mathf.Epsilon) >= audioSource.clip.length)
			{
				return false;
			}
		}
		return true;
	}
	
	// Return false if animation has ended
	private bool AdvanceAnimation()
	{
		if (null == currentAnimation)
		{
			return false;
		}

		bool	playing = true;
		float	framePos = 0.0f;

		if (!currentAnimation.audioClip)
		{
			framePos = (Main.instance.TimeSinceAppStart() - startTime) * currentAnimation.frameRate;
			if (framePos >= (float)(GetNumFrames() + 1))
			{
				if (!currentAnimation.loop)
				{
					playing = false;
				}
				else
				{
					framePos = 0.0f;
					
					// A looping animation restarts by resetting startTime to now; any overshoot
					// past the end is dropped.
					startTime = Main.instance.TimeSinceAppStart();
				}
			}
		}
		else
		{
			AudioSource	audioSource = AudioSource(false);
			if (audioSource)
			{
				// This defaults to the end position, so a stopped source or a near-zero clip
				// length shows the last frame.
				framePos = (float)GetNumFrames();
				
				if (!audioSource.isPlaying)
				{
					playing = false;
				}
				else if (audioSource.clip.length > Mathf.Epsilon)
				{
					// 3 s into a 6 s clip with 4 frames gives position 2.
					framePos = ((float)audioSource.time / audioSource.clip.length) * (float)GetNumFrames();
				}
			}
		}
		// framePos can reach GetNumFrames or more (almost N+1 when time-driven), so the index is
		// clamped with an upper bound of N-1.
		frameIndex = Utils.Clamp((int)framePos, 0, GetNumFrames() - 1);
		
		ApplyFrame(frameIndex);
		
		return playing;
	}
	
	protected virtual void InvalidateAnimation()
	{
		if (null != currentAnimation)
		{
			if (currentAnimation.audioClip)
			{
				AudioSource().Stop();
			}
		}
		
		// Any clip left on the source is cleared as well; AudioSource(false) avoids adding a
		// component only to clear it.
		if (AudioSource(false) && AudioSource().clip)
		{
			AudioSource().Stop();
			AudioSource().clip = null;
		}
	}
	// Start/continue animation
	protected virtual void ValidateAnimation()
	{
		// This assumes currentAnimation is not null; every caller checks that first.
		if (null == currentAnimation.audioClip)
		{
			if (frameIndex >= 0 && currentAnimation.frameRate > Mathf.Epsilon)
			{
				// Resumes by moving startTime back: frame 3 at 8 fps puts it 0.375 s before now.
				startTime = Main.instance.TimeSinceAppStart() - (float)frameIndex / currentAnimation.frameRate;
			}
			else
			{
				startTime = Main.instance.TimeSinceAppStart();
			}
		}
		else
		{
			AudioSource().clip	= currentAnimation.audioClip;
            AudioSource().volume = Main.instance.SettingsGetVolume();
            AudioSource().loop	= currentAnimation.loop;
			AudioSource().playOnAwake = false;

			if (frameIndex >= 0)
			{
				// Seeks the audio to the same fraction: frame 2 of 4 in a 6 s clip starts playback
				// at 3 s.
				AudioSource().time = (float)(frameIndex * currentAnimation.audioClip.length) / (float)GetNumFrames();
			}
			else
			{
				AudioSource().time	= 0.0f;
			}
			AudioSource().Play();
		}

		// Shows the resumed frame at once instead of waiting for the next update.
		AdvanceAnimation();
	}

	/// <summary>
	/// Switches animation without starting playback and returns the expected duration. That is the
	/// clip length, 0 when frameRate is below 1, or otherwise (frames + 1) / frameRate; 4 frames at
	/// 8 fps gives 0.625 s.
	/// </summary>
	private float	AssignAnimation(Animation newAnimation)
	{
		if (null != currentAnimation)
		{
			InvalidateAnimation();
		}

		currentAnimation = null;
		frameIndex = -1;
		startTime = Main.instance.TimeSinceAppStart();

		currentAnimation = newAnimation;

		if (null == currentAnimation)
		{
			return 0.0f;
		}

		if (null != currentAnimation.audioClip)
		{
			return currentAnimation.audioClip.length;
		}
		else if (currentAnimation.frameRate < 1.0f)
		{
			return 0.0f;
		}
		else
		{
			return (GetNumFrames() + 1) / currentAnimation.frameRate;
		}
	}

	/// <summary>
	/// Cause the animation to begin playing
	/// </summary>
	/// <returns>the duration of the animation</returns>
	public float PlayAnimation(Animation animation)
	{
		float	length = AssignAnimation(animation);

		// For an inactive object, playback starts later in OnEnable.
		if (currentAnimation != null && gameObject.activeSelf)
		{
			ValidateAnimation();
		}

		return length;
	}

	/// <summary>
	/// Cause the animation to begin playing
	/// </summary>
	/// <returns>the duration of the animation</returns>
	public override float PlayAnimation(int animationId)
	{
		Animation	animation = FindAnimation(animationId);
		if (null == animation)
		{
			// An animation actually named "next" matches FindAnimation first. Otherwise this picks
			// the entry after the current one, wrapping to index 0. With nothing playing it picks
			// index 1, or 0 when there is only one animation.
			if ("next".GetHashCode() == animationId)
			{
				int	index = 0;
				foreach (Animation anim in this)
				{
					if (currentAnimation == null || currentAnimation == anim)
					{
						index = (index + 1) % GetNumAnimations();
						animation = GetAnimation(index);
						break;
					}

					index++;
				}
			}
		}

		return PlayAnimation(animation);
	}

	public override bool SkipAnimation()
	{
		// Only a non-looping animation marked skip can be skipped. It jumps to the last frame and
		// clears the animation, so ListenAnimation then returns false.
		if (currentAnimation != null && !currentAnimation.loop && currentAnimation.skip)
		{
			if (GetNumFrames() > 0)
			{
				ApplyFrame(GetNumFrames() - 1);
			}
			
			AssignAnimation(null);

			return true;
		}
		return false;
	}
	
	// True if animation is still playing
	public override bool ListenAnimation()
	{
		return IsPlaying();
	}

	/// <summary>
	/// Store information about current state
	/// </summary>
	public void ExportAnimation(ref int animationId, ref int frameIndex)
	{
		animationId	= 0;
		frameIndex	= 0;
		if (null != currentAnimation)
		{
			// An id of 0 means no animation, and FindAnimation(int) never matches 0.
			animationId = currentAnimation.name.GetHashCode();
			frameIndex	= this.frameIndex;
		}
	}

	/// <summary>
	/// Set animation status to resume where save left off
	/// </summary>
	public void ImportAnimation(int animationId, int frameIndex)
	{
		Animation	animation = FindAnimation(animationId);
		
		if (null != animation)
		{
			AssignAnimation(animation);

			if (frameIndex >= 0)
			{
				// The restored frame takes effect when ValidateAnimation next runs, where it sets
				// startTime or the audio position.
				this.frameIndex = frameIndex;
			}
		}
	}

	/// <summary>
	/// Get the animation at specific index
	/// </summary>
	protected Animation GetAnimation(int index)
	{
		// A linear walk that returns null past the end; the loops in SceneObjectInitialize rely on
		// this null to stop.
		int	i = 0;
		foreach (Animation animation in this)
		{
			if (i == index)
			{
				return animation;
			}
			i++;
		}

		return null;
	}

	protected Animation FindAnimation(string name)
	{
		if (null != name)
		{
			foreach (Animation animation in this)
			{
				if (animation.name == name)
				{
					return animation;
				}
			}
		}
		return null;
	}

	protected Animation FindAnimation(int id)
	{
		if (0 != id)
		{
			foreach (Animation animation in this)
			{
				if (animation.name.GetHashCode() == id)
				{
					return animation;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Get the hash of the animation being played
	/// </summary>
	public int GetCurrentAnimation()
	{
		if (null == currentAnimation)
		{
			return 0;
		}

		return currentAnimation.name.GetHashCode();
	}

	/// <summary>
	/// Get the current animation frame index
	/// </summary>
	public int GetCurrentFrame()
	{
		return frameIndex;
	}

	protected int GetNumAnimations()
	{
		// Counts every entry, null ones included.
		int	i = 0;
		foreach (Animation animation in this)
		{
			if (null == animation)
			{
				i++;
			}
			else
			{
				i++;
			}
		}
		
		return i;
	}

	protected AudioSource AudioSource(bool createIfNotExists = true)
	{
		// Adds the component on first need unless createIfNotExists is false, in which case the
		// result may be null.
		AudioSource	audioSource = gameObject.GetComponent<AudioSource>();
		
		if (!audioSource && createIfNotExists)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}
				
		return audioSource;
	}

	protected SpriteRenderer SpriteRenderer(bool createIfNotExists = true)
	{
		SpriteRenderer	spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		
		if (!spriteRenderer && createIfNotExists)
		{
			spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		}

		return spriteRenderer;
	}
}
