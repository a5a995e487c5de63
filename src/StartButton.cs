/*
 * Accepts taps without doing anything, always returning true from its handler.
 */
using UnityEngine;


public class StartButton : UIControl
{
	public override bool OnTapHandler (UIControl reciever, string path, Vector2 pointerPosition)
	{
		return true;
	}
}
