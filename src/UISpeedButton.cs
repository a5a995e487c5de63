/*
 * Button with two sprite animations, OFF and ON, which are selected by the hash of their name.
 * Hover, or touch on mobile, switches between them and tints the sprite with speedColor or
 * normalColor. AssignSprites builds both animations from one sprite set through
 * Utils.AssignSprites, splitting it at offSpritesCount. CompareSpriteName accepts a name that is
 * the reference name, optionally followed by text that parses as an int.
 */
using System.Collections.Generic;
using UnityEngine;
//------------------------------------------------------------------------
public class UISpeedButton : UIControl
{
    //########################################################################
    //  PUBLIC PROPERTIES
    public Color speedColor = Color.white;
    public Color normalColor = Color.white;

    public bool enableSpeed = true;

    //########################################################################
    //  PUBLIC METHODS
    
	//------------------------------------------------------------------------
	protected virtual void SetOn()
	{
        // With enableSpeed off the animation does not change, but the tint is still applied.
        if(this.enableSpeed)
		    PlayAnimation("ON".GetHashCode());
		
		this.SpriteRenderer(true).color = this.speedColor;
        this.SpriteRenderer(true).material.color = this.speedColor;
 		
	}
	
	//------------------------------------------------------------------------
	protected virtual void SetOff()
	{
        if (this.enableSpeed)
            PlayAnimation("OFF".GetHashCode());
		
		this.SpriteRenderer(true).color = this.normalColor;
        this.SpriteRenderer(true).material.color = this.normalColor;
	}
	
	//------------------------------------------------------------------------
    public override bool OnMouseEnterHandler( UIControl reciever, string path, Vector2 pointerPosition)
    {
		SetOn();
        // Returns false so the event is not reported as handled.
        return false;
    }

	//------------------------------------------------------------------------
    public override bool OnMouseLeaveHandler( UIControl reciever, string path, Vector2 pointerPosition)
    {
		SetOff();
        return false;
    }
	
	//------------------------------------------------------------------------
    public override bool OnTapBeginHandler( UIControl reciever, string path, Vector2 pointerPosition)
    {		
        // On mobile, tap begin and tap end play the role that mouse enter and leave play on
        // desktop.
        if( Main.isMobile)
		    SetOn();
	
        return false;
    }
	
	//------------------------------------------------------------------------
    public override bool OnTapEndHandler( UIControl reciever, string path, Vector2 pointerPosition)
    {
        if( Main.isMobile)
		    SetOff();
		
        return false;
    }

    public bool CompareSpriteName( string spriteName, string referenceName)
    {
        // Examples with reference "btn": "btn" and "btn12" match, while "btnA" and "bt" do not.
        if(!spriteName.StartsWith( referenceName))
		{
			return false;
		}

        if(spriteName.Length>referenceName.Length)
        {
            var lastPart = spriteName.Substring( referenceName.Length);
            int sn;
            if(!int.TryParse( lastPart, out sn))
            {
                return false;
            }
        }

        return true;
    }
	
	//------------------------------------------------------------------------
	public bool AssignSprites( Sprite[] allSprites, string spriteName, int offSpritesCount, bool loop = false)
	{
		// Stops the current animation before the list is replaced.
		PlayAnimation( null);

        this.animations = new List<AnimatedSceneObject.SpriteAnimation>();

		this.animations = new List<AnimatedSceneObject.SpriteAnimation>();
		this.animations.Add( new AnimatedSceneObject.SpriteAnimation());
		this.animations.Add( new AnimatedSceneObject.SpriteAnimation());
		
		// OFF is set to frame rate 0. ON plays at 8 and loops only when loop is true.
		this.animations[0].frameRate = 0;
		this.animations[0].name = "OFF";
		this.animations[1].frameRate = 8;
		this.animations[1].name = "ON";
        this.animations[1].loop = loop;
		
		// Both calls use the same sprite name. offSpritesCount is passed as OFF's count argument
		// and as ON's start argument.
		Utils.AssignSprites( allSprites, ref this.animations[0].sprites, spriteName, 0, offSpritesCount);
		Utils.AssignSprites( allSprites, ref this.animations[1].sprites, spriteName, offSpritesCount, 0);
		
		// Both animations need at least one sprite. Otherwise the list is dropped and false is
		// returned, leaving no animation playing.
		if(	this.animations[0].sprites == null	||	this.animations[0].sprites.Length <= 0
		||	this.animations[1].sprites == null	||	this.animations[1].sprites.Length <= 0)
		{
			this.animations = null;
			return false;
		}
		
		// The button starts in OFF.
		PlayAnimation( this.animations[0]);
		return true;
	}
	
}
//------------------------------------------------------------------------
