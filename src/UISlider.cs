/*
 * Horizontal slider whose value runs from 0 to 1. The value places a child named slider between
 * leftRange left of the control's x and rightRange right of it. On desktop, tap begin jumps the
 * value to the pointer. Dragging keeps the knob-to-pointer offset recorded at tap begin, so the
 * knob does not snap under the finger.
 */
using UnityEngine;

//------------------------------------------------------------------------

public class UISlider : UISpeedButton
{
    //########################################################################
    //  PUBLIC PROPERTIES
    float sliderError;
    float sliderInitialValue;

	public float leftRange = 0.5f;
	public float rightRange = 0.5f;
	
    //########################################################################
    //  PUBLIC METHODS
	float value = 0.5f;

	//------------------------------------------------------------------------
	public void SetValue( float attitude)
	{
		value = Utils.Saturate( attitude);
		var slider = GetControl("slider");
		var p = slider.transform.localPosition;
		// Example: control x 0, both ranges 0.5, value 0.25 puts the knob at −0.5 + 1 × 0.25 =
		// −0.25. This uses local positions, while the handlers use world positions.
		p.x = transform.localPosition.x - leftRange + (leftRange + rightRange) * value;
		slider.transform.localPosition = p;
	}
	
	//------------------------------------------------------------------------
	public float GetValue() { return value; }
	
	//------------------------------------------------------------------------
	public override bool OnTapBeginHandler( UIControl reciever, string path, Vector2 pointerPosition)
	{
        if (!Main.isMobile)
        {
            // Maps pointer x to a value: the left end gives 0 and the right end gives 1.
            float v = (pointerPosition.x - (this.transform.position.x - this.leftRange)) / (this.leftRange + this.rightRange);
            SetValue(v);
        }

		sliderInitialValue = value;
		var slider = GetControl("slider");
		// Stored for OnDragHandler. On mobile there is no jump, so dragging moves the knob
		// relative to where it already was.
		sliderError = slider.transform.position.x - pointerPosition.x;
		return true;
	}
	
	//------------------------------------------------------------------------
	public override bool OnDragHandler( UIControl reciever, string path, Vector2 pointerPosition)
	{
		float v = (pointerPosition.x - (this.transform.position.x - this.leftRange) + sliderError) / (this.leftRange + this.rightRange);
		SetValue( v);
		// Returns false, so the drag is not reported as handled.
		return false;
	}

	//------------------------------------------------------------------------
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		// Draws the slider's range in the editor, from leftRange left to rightRange right of the
		// control.
		Gizmos.DrawLine( new Vector3( transform.localPosition.x - leftRange, transform.localPosition.y, 0), new Vector3( transform.localPosition.x + rightRange, transform.localPosition.y, 0));
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine( new Vector3( transform.localPosition.x - leftRange, transform.localPosition.y + 0.01f, 0), new Vector3( transform.localPosition.x + rightRange, transform.localPosition.y + 0.01f, 0));
	}
}
