/*
 * Eases the camera sideways toward a target x that can follow the scene controller, clamped
 * against the scene background width. SetFloating jumps to the origin. SetFloatingToggle and
 * SetFloatingTo move only the target.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
		Vector3 rightPointCamera;
		Vector3 leftPointCamera;
		bool Floating = false;
		Vector3 pos;
		Vector3 posTo;

		/// <summary>
		/// Sets the current, target and actual positions together, so there is no easing.
		/// </summary>
		public void SetFloating (bool floating)
		{
				pos = new Vector3 (0, 0, transform.position.z);
				posTo = pos;
				transform.position = pos;
				Floating = floating;
		}

		/// <summary>
		/// Only the target is reset, so Update glides back to the origin.
		/// </summary>
		public void SetFloatingToggle (bool floating)
		{
				posTo = new Vector3 (0, 0, transform.position.z);
				Floating = floating;
		}

		public void SetFloatingTo (Vector3 inPos)
		{
				// Keeps the camera depth. Update then uses only the target's x.
				inPos.z = transform.position.z;
				posTo = inPos;
		}

		// Use this for initialization
		public void Start ()
		{
				posTo = new Vector3 (0, 0, transform.position.z);
				pos = new Vector3 (0, 0, transform.position.z);
				rightPointCamera = Camera.main.ScreenToWorldPoint (new Vector3 (Camera.main.pixelWidth, 0, 0));
				leftPointCamera = Camera.main.ScreenToWorldPoint (new Vector3 (Camera.main.pixelWidth, 0, 0));
		}
	
		// Update is called once per frame
		public void Update ()
		{
				if (Main.scene != null) {
						// If the screen's right edge already reaches the background width, Update
						// returns before easing and the camera stays put.
						if (rightPointCamera.x >= Main.scene.GetWidthBackground ()) {
								return;
						}
						if (Floating) {
								posTo.x = Main.scene.GetPosController ().x;
						} else {
								posTo.x = posTo.x;
						}
						if (posTo.x - leftPointCamera.x > -Main.scene.GetWidthBackground () &&
								posTo.x + rightPointCamera.x < Main.scene.GetWidthBackground ()) {
				
								pos.x = posTo.x;
						}
						if (posTo.x - leftPointCamera.x < -Main.scene.GetWidthBackground ()) {
								pos.x = -Main.scene.GetWidthBackground () + rightPointCamera.x;
						}
						if (posTo.x + rightPointCamera.x > Main.scene.GetWidthBackground ()) {
								pos.x = Main.scene.GetWidthBackground () - rightPointCamera.x;
						}
				} 
				// Each frame covers 2.5 × deltaTime of the remaining gap. At 60 fps that is about
				// 4%.
				transform.position = Vector3.Lerp (transform.position, pos, 2.5f * Time.deltaTime);
		}
}
