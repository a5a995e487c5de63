/*
 * Supplies sprite frames to the shared animation logic in BaseAnimatedSceneObject. The base class
 * walks the animations through GetEnumerator, counts frames with GetNumFrames and sends each
 * computed frame index to ApplyFrame, which puts the matching sprite on the SpriteRenderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object that renders an animated sprite
/// </summary>
[System.Serializable]
public class AnimatedSceneObject : BaseAnimatedSceneObject
{
	[System.Serializable]
	public class SpriteAnimation : Animation
	{
		public Sprite[]		sprites = null;
	}
	
	public List<SpriteAnimation>	animations = null;

	/// <summary>
	/// The currently playing animation
	/// </summary>
	public override BaseAnimatedSceneObject.Animation currentAnimation
	{
		get
		{
			return _currentAnimation;
		}
		set
		{
			_currentAnimation = (SpriteAnimation)value;
		}
	}

	private SpriteAnimation						_currentAnimation;
	public override IEnumerator GetEnumerator()
	{
		// The list is created on first use, so enumerating an object with no assigned animations
		// yields nothing instead of failing.
		if (null == animations)
		{
			animations = new List<SpriteAnimation>();
		}

		for (int	i=0; i < animations.Count; i++)
			yield return animations[i];
	}

	/// <summary>
	/// Index of the last frame applied, or -1 for none. Resetting it to -1 makes the next
	/// ApplyFrame assign a sprite even for the same index.
	/// </summary>
	private int						animatedFrameIndex = -1;

	protected override void InvalidateAnimation()
	{
		animatedFrameIndex = -1;
		base.InvalidateAnimation();
	}
	protected override void ValidateAnimation()
	{
		base.ValidateAnimation();
	}

	protected override int GetNumFrames()
	{
		if (null == _currentAnimation || null == _currentAnimation.sprites)
		{
			return 0;
		}

		return _currentAnimation.sprites.Length;
	}

	protected override void ApplyFrame(int frameIndex)
	{
		if (animatedFrameIndex != frameIndex)
		{
			animatedFrameIndex = frameIndex;

			Sprite	sprite = null;
			if (frameIndex < GetNumFrames())
			{
				sprite = _currentAnimation.sprites[frameIndex];
			}
			
			// A null sprite, or an index at or past the frame count, leaves the renderer's
			// existing sprite in place.
			if (sprite)
			{
				SpriteRenderer().sprite = sprite;
			}
		}
	}
}
