/*
 * Base UI element built on the animated scene object. Controls form a tree through Unity transform
 * parents, and input goes through virtual handlers that by default only report events as handled
 * when the control is modal. Fading uses attenuation (0 hidden, 1 shown) and attenuationDirection
 * (+1 fading in, −1 fading out, 0 idle). Show sets the direction, SceneObjectUpdate steps
 * attenuation on each call, and Attenuate turns the value into sprite alpha, child alpha and
 * scale. Visible also looks at the direction, so a control that is fading out counts as hidden
 * before it is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;
//------------------------------------------------------------------------
public class UIControl : AnimatedSceneObject
{
    //########################################################################
    //  PUBLIC PROPERTIES

    public bool modal = false;
	
	/// <summary>
	/// Share of the scale that follows the fade. At 0.9 a fully faded control is drawn at 0.1 of
	/// full size; at 0 the size never changes.
	/// </summary>
	public float attenuationScale = 0.9f;
	/// <summary>
	/// Linear remap applied before clamping: x multiplies and y adds. The default (1, 0) leaves
	/// attenuation unchanged.
	/// </summary>
	public Vector2 attenuationModifiers = new Vector2( 1, 0);
	
    /// <summary>
    /// Attenuation change per second. At 0 there is no fading, and Show switches visibility at
    /// once.
    /// </summary>
    public float attenuationSpeed = 0;

    public string label = null;
    public UIControl next = null;
    public string cursorName = null;

    //########################################################################
    //  PROTECTED PROPERTIES
    protected float attenuation = 1;

    //########################################################################
    //  PUBLIC METHODS
    int attenuationDirection = 0;

	//------------------------------------------------------------------------
	public virtual void UpdateText()
	{
	}
	
	//------------------------------------------------------------------------
	static public UIControl GetParent( UIControl control)
	{
		// Unity's bool conversion also treats destroyed objects as missing. Returns null at the
		// top of the tree, or when the parent has no UIControl.
		if( !control || !control.transform.parent)
			return null;
		return control.transform.parent.GetComponent<UIControl>();
	}
	
	//------------------------------------------------------------------------
	public bool HaveChild( UIControl child)
	{
		// Checks direct children only, so deeper descendants return false.
		if( null != child)
			return this == UIControl.GetParent( child);
		
		return false;
	}

	//------------------------------------------------------------------------
	public bool HaveParent( UIControl parent)
	{
		// The walk starts at this control, so a control counts as its own parent.
		for( UIControl p = this; p; p = UIControl.GetParent( p))
			if( parent == p)
				return true;
		
		return false;
	}
	
	//------------------------------------------------------------------------
	public void EnumerateChildren( ref List<UIControl> controls)
	{
        // Depth-first pre-order: this control is added before its children. A child without a
        // UIControl is skipped together with its whole subtree.
        controls.Add(this);
		
		for( int c = 0; c < this.gameObject.transform.childCount; ++c)
		{
            var control = this.gameObject.transform.GetChild(c).GetComponent<UIControl>();
			if( null != control)
				control.EnumerateChildren( ref controls);
		}
	}
	
	//------------------------------------------------------------------------
    public Vector2 FindSpriteSize()
    {
		var spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        // Returns zero size when there is no sprite. Clamping in SetPosition then uses the full
        // screen extents.
        if( null == spriteRenderer || null == spriteRenderer.sprite)
            return new Vector2( 0, 0);

		var size = spriteRenderer.sprite.bounds.size;
        return new Vector2( size.x, size.y);
    }

	//------------------------------------------------------------------------
    public Vector2 FindCenter()
    {
        // Gives the world position of the pivot, not the centre of the sprite bounds.
        float cx = transform.position.x;
        float cy = transform.position.y;
        return new Vector2( cx, cy);
    }
	
	//------------------------------------------------------------------------
	public T GetControl<T>( string path) {  return base.GetObject<T>( path); }
	
	//------------------------------------------------------------------------
	public UIControl GetControl( string path) {  return base.GetObject<UIControl>( path); }
	
	//------------------------------------------------------------------------
	protected void SetNumChildren( int count)
	{
		// item0 is the template for the numbered items. Without it nothing is shown, created or
		// hidden.
		var item0 = this.GetControl( "item0");
		if( null == item0)
			return;
		
		if( count > 0)
			item0.SetVisible( true);
		
		for( int i = 1; i < count; ++i)
		{
			var item = this.GetControl( "item" + i);
			if( null != item)
			{
				item.SetVisible( true);
				continue;
			}

			// A missing slot is cloned from item0 under the same parent, with its local position,
			// rotation and scale. All copies therefore sit on top of item0 until a caller moves
			// them.
			item = Instantiate( item0);
			item.gameObject.name = "item" + i;
			item.gameObject.transform.parent = item0.gameObject.transform.parent;
			item.gameObject.transform.localPosition = item0.gameObject.transform.localPosition;
			item.gameObject.transform.eulerAngles = item0.gameObject.transform.eulerAngles;
			item.gameObject.transform.localScale = item0.gameObject.transform.localScale;
		}
		
		// Hides itemN from count onward until the first missing one. Example: count 2 with
		// item0..item4 present shows item0 and item1 and hides item2..item4. A gap in the
		// numbering stops the hiding there.
		for( int i = count; true; ++i)
		{
			var item = this.GetControl( "item" + i);
			if( null == item)
				break;
			
			item.SetVisible( false);
		}
	}
	
	//------------------------------------------------------------------------
    public virtual bool OnMouseEnterHandler( UIControl reciever, string path, Vector2 pointerPosition)            { if( modal) return true; return false; }
    /// <summary>
    /// Every default handler only returns modal, so a modal control reports every event as handled
    /// and any other control reports none.
    /// </summary>
    public virtual bool OnMouseLeaveHandler( UIControl reciever, string path, Vector2 pointerPosition)            { if( modal) return true; return false; }
    public virtual bool OnMouseMoveHandler( UIControl reciever, string path, Vector2 pointerPosition)             { if( modal) return true; return false; }
    public virtual bool OnRightMouseDownHandler( UIControl reciever, string path, Vector2 pointerPosition)        { if( modal) return true; return false; }
    public virtual bool OnTapBeginHandler( UIControl reciever, string path, Vector2 pointerPosition)              { if( modal) return true; return false; }
    public virtual bool OnTapEndHandler( UIControl reciever, string path, Vector2 pointerPosition)                { if( modal) return true; return false; }
    public virtual bool OnTapHandler( UIControl reciever, string path, Vector2 pointerPosition)                   { if( modal) return true; return false; }
    public virtual bool OnDragHandler( UIControl reciever, string path, Vector2 pointerPosition)                  { if( modal) return true; return false; }

	//------------------------------------------------------------------------
    public virtual void SetPosition( Vector2 position, bool inWorldSpace, bool clampScreenBounds, Vector2 bounds)
    {
        // In world space the main camera's local position is subtracted, so the stored local
        // position is relative to the camera.
        var ap = position;
		if( inWorldSpace)
		{
			ap.x -= Camera.main.transform.localPosition.x;
			ap.y -= Camera.main.transform.localPosition.y;
		}
		
		if( clampScreenBounds)
		{
			// The allowed range is the screen size minus the control size, centred on 0. Example:
			// world extents (8, 5) and bounds (2, 1) clamp x to ±7 and y to ±4.5.
			float bw = Main.ui.GetWorldExtents().x * 2 - bounds.x;
			float bh = Main.ui.GetWorldExtents().y * 2 - bounds.y;
			
            ap.x = Utils.Clamp( ap.x, -bw * 0.5f, bw * 0.5f);
            ap.y = Utils.Clamp( ap.y, -bh * 0.5f, bh * 0.5f);
		}
		
		// Only x and y change; the existing z is kept.
		this.gameObject.transform.localPosition = new Vector3( ap.x, ap.y, this.gameObject.transform.localPosition.z);
    }

	//------------------------------------------------------------------------
    public virtual void SetPosition( Vector2 position, bool inWorldSpace, bool clampScreenBounds = true)
    {
		// Clamps with the control's own sprite size, so the whole sprite stays inside the screen
		// range.
		this.SetPosition( position, inWorldSpace, clampScreenBounds, this.FindSpriteSize());
    }

	//------------------------------------------------------------------------
    public virtual bool OnUIEvent( string eventName)
    {
        // The base control handles no named events. Overrides return true when they consume one.
        return false;
    }

	//------------------------------------------------------------------------
    public bool Visible
    {
		get
		{
	        // activeSelf checks only this object; ancestors are handled by GetVisible.
	        if( !this.gameObject.activeSelf)
	            return false;
			
			// With a positive speed, the control counts as hidden while still active only when
			// direction is −1 (fading out). Speed 0 or direction 0 or +1 makes the product at
			// least 0.
			if( this.attenuationSpeed * this.attenuationDirection >= 0)
				return true;
			
			return false;
		}
    }

	//------------------------------------------------------------------------
	public bool GetVisible()
	{
		// Returns false if any ancestor UIControl fails its own Visible check. The walk stops at
		// the first parent without a UIControl.
		for( UIControl parent = GetParent(this); null != parent; parent = GetParent(parent))
			if( !parent.Visible)
				return false;
		return Visible;
	}

	//------------------------------------------------------------------------
    void SetVisible( bool visible)
    {
		// Cancels any fade in progress and jumps attenuation straight to its end value.
		attenuationDirection = 0;
		attenuation = 0;
		if( visible)
			attenuation = 1;
		// Alpha and scale are updated only when fading is enabled. With speed 0 the sprite keeps
		// whatever look it had.
		if( this.attenuationSpeed != 0)
			Attenuate( attenuation);
		this.gameObject.SetActive( visible);
    }

	//------------------------------------------------------------------------
    public virtual void Show( bool show, bool attenuate = true)
    {
		// Takes the instant path when fading is off or the caller asks for no fade.
		if( this.attenuationSpeed == 0 || !attenuate)
		{
			SetVisible( show);
			return;
		}
		
		// Does nothing if already in the requested state, so a repeated Show(true) does not
		// restart a fade-in. Reversing a fade midway carries on from the current attenuation.
		if( this.Visible != show)
		{
			// The object is activated first so it can be seen while fading in. A fade-out keeps it
			// active until SceneObjectUpdate sees attenuation reach 0.
			if( show)
				this.gameObject.SetActive( true);
			this.attenuationDirection = show ? 1 : -1;
			Attenuate( attenuation);
		}
    }

	//------------------------------------------------------------------------
    public virtual void Toggle()
    {
        // Toggles against Visible, so a control that is fading out is shown again.
        Show( !Visible);
    }
	
	//------------------------------------------------------------------------
	public virtual void SetAttenuationAlpha( float attenuation)
	{
        // Sprite alpha is set only when a renderer is found. Children are updated recursively
        // either way, except subtrees under children that have no UIControl.
        if( SpriteRenderer(false))
		{
			var newColor = SpriteRenderer(true).color;
			newColor.a = attenuation;
			SpriteRenderer(true).color = newColor;
		}
        
        for( int c = 0; c < this.gameObject.transform.childCount; ++c)
            if( null != this.transform.GetChild(c).GetComponent<UIControl>())
                this.transform.GetChild(c).GetComponent<UIControl>().SetAttenuationAlpha( attenuation);		
	}
	
	//------------------------------------------------------------------------
	public virtual void Attenuate( float attenuation)
	{
		// Example: modifiers (2, −1) map attenuation 0.75 to 0.5, and 0.3 to −0.4, which is
		// clamped to 0. The visible change therefore starts halfway through the fade.
		attenuation = attenuation * this.attenuationModifiers.x + this.attenuationModifiers.y;
		attenuation = Utils.Clamp( attenuation, 0, 1);
		
		var atten = attenuation;
		// The sprite gets the value after Utils.Delinearize, while UIControl children get that
		// value squared.
		atten = Utils.Delinearize( atten);
			
		var newColor = SpriteRenderer(true).color;
		newColor.a = atten;
		SpriteRenderer(true).color = newColor;
		
		for( int  i = 0; i < this.gameObject.transform.childCount; ++i)
		{
            UIControl child;
			// The assignment inside the condition relies on Unity's bool conversion, so children
			// without a UIControl are left alone.
			if( child = this.gameObject.transform.GetChild(i).gameObject.GetComponent<UIControl>())
	            child.SetAttenuationAlpha( atten * atten);
		}

		var aScale = attenuation;
		aScale = Utils.Delinearize( aScale);
		// Example: attenuationScale 0.9 with a delinearized value of 0.5 gives 0.1 + 0.45 = 0.55,
		// which is then multiplied by localScale.z. x and y are overwritten with this result, and
		// z is kept.
		aScale = 1 - attenuationScale + aScale * attenuationScale;
		aScale *= transform.localScale.z;
		transform.localScale = new Vector3( aScale, aScale, transform.localScale.z);
	}
	
	//------------------------------------------------------------------------
	public bool Trace( Vector2 pointInWorld)
	{
		// The hit test uses only a PolygonCollider2D on this object. With no collider nothing is
		// hit.
		var collider2d = GetComponent<PolygonCollider2D>();
        if( null != collider2d	&&	collider2d.OverlapPoint( pointInWorld))
			return true;
		return false;
	}
	
	//########################################################################
    //  PROTECTED METHODS
	
	//------------------------------------------------------------------------
	public override void SceneObjectUpdate()
    {
        base.SceneObjectUpdate();
		
		// Fade steps use Time.fixedDeltaTime on each call. Example: speed 2 with a step of 0.02
		// adds 0.04 per call, reaching 1 from 0 after 25 calls.
		if( this.attenuationSpeed != 0)
		{
			if( this.attenuationDirection > 0)
			{
				if( attenuation < 1)
				{
					attenuation += Time.fixedDeltaTime * this.attenuationSpeed;
					// Capped at 1 so the exact comparison below can end the fade-in.
					attenuation = Mathf.Min( attenuation, 1);
					Attenuate( attenuation);
					if( attenuation == 1)
						this.attenuationDirection = 0;
				}
			}
			if( this.attenuationDirection < 0)
			{
				// Fade-out is not clamped here. Once attenuation reaches 0 or below,
				// SetVisible(false) resets it to exactly 0, clears the direction and deactivates
				// the object. The Attenuate call and the check that follow then run on 0.
				attenuation -= Time.fixedDeltaTime * this.attenuationSpeed;
				if( attenuation <= 0)
					SetVisible( false);
				Attenuate( attenuation);
				if( attenuation == 0)
					this.attenuationDirection = 0;
			}
		}
    }

	//------------------------------------------------------------------------
	public override void SceneObjectInitialize()
	{
		base.SceneObjectInitialize();
		// The start state follows the active flag: an inactive control begins at 0 and an active
		// one begins fully shown.
		attenuation = 0;
		if( this.gameObject.activeSelf)
			attenuation = 1;
    }
}
//------------------------------------------------------------------------
