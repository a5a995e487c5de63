/*
 * Plays a one-off sprite animation chosen by a string ID. The ID is turned into a name through
 * Main.strings, and every sprite under Anim/<name> is loaded into a single animation at frameRate,
 * which the base class then plays. StopAnim runs first and drops the previous animation and
 * unloads unused assets, so each PlayAnim call starts with nothing held.
 */
using UnityEngine;
using System.Collections.Generic;
//------------------------------------------------------------------------
public class UIAnim : UIControl
{
    public float frameRate = 12;
	
	//------------------------------------------------------------------------
	public void StopAnim()
	{
		// Stops playback before the list is cleared, so nothing keeps pointing at the old sprites
		// when unused assets are unloaded.
		PlayAnimation( null);
		this.animations = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	//------------------------------------------------------------------------
	public float PlayAnim(int id)
	{	
		StopAnim();
		
        string name = Main.strings.GetString( id);
		if( string.IsNullOrEmpty(name))
			return 0;
		
		// The lookup name comes from the string table, so a string ID with no text returns 0 above
		// before anything is loaded.
		var allSprites = Resources.LoadAll<Sprite>( "Anim/" + name);
		if( allSprites == null)
			return 0;
		
		this.animations = new List<AnimatedSceneObject.SpriteAnimation>();
		this.animations.Add(new AnimatedSceneObject.SpriteAnimation());
		this.animations[0].frameRate = Utils.Max( 1, this.frameRate);
		Utils.AssignSprites( allSprites, ref this.animations[0].sprites, null, 0, 0);
		
		// An animation with no sprites is dropped, and 0 is returned as for the other early exits.
		if(	this.animations[0].sprites == null	||	this.animations[0].sprites.Length <= 0)
		{
			this.animations = null;
			return 0;
		}
		
		// Returns whatever PlayAnimation reports for the single animation.
		return PlayAnimation( this.animations[0]);
	}
}

//------------------------------------------------------------------------
