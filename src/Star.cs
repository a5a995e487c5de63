/*
 * Drives a star-shaped action menu. Hovering the star or one of its children, or tapping it on
 * mobile only, plays an animation keyed by the hash of "base" or of the child's name. A tap on a
 * child picks an Action by that child's name, passes it to Main.ui.UseStar and then hides the
 * menu. ShowStar stores a turn flag before showing, and Attenuate reads it so that a hidden star
 * rotates while fading.
 */
using Assets.Project.Scripts.Base.Scenario;
using UnityEngine;

public class Star : UIControl
{
	bool turn;
	public override void Attenuate (float attenuation)
	{
		base.Attenuate (attenuation);
		Quaternion q = new Quaternion();
		// Rotation applies only when turn was set and the star is hidden; otherwise the rotation
		// is reset to zero.
		if (!this.turn || this.Visible)
		{
		    q.eulerAngles = new Vector3(0, 0, 0);
		}
		else
		{
		    // The angle is (1 - a²) × -45 degrees: attenuation 1 gives 0, attenuation 0.5 gives
		    // -33.75 and attenuation 0 gives -45.
		    q.eulerAngles = new Vector3(0, 0, (1-attenuation*attenuation)*-45);
		}
	  this.transform.rotation = q;
	}

	public override bool OnMouseEnterHandler (UIControl reciever, string path, Vector2 pointerPosition)
	{
		// считали это сообщение?
		if (this == reciever)
		    this.PlayAnimation("base".GetHashCode());
		// A hovered child plays the animation whose key is the hash of its own name.
		if (this.HaveChild(reciever))
		{
		    this.PlayAnimation(reciever.name.GetHashCode());
		}
		// должны передать сообщение далее другим дочерним объектам
		return true;
	}

	public override bool OnMouseLeaveHandler (UIControl reciever, string path,Vector2 pointerPosition)
	{
		PlayAnimation("base".GetHashCode());
		return true;
	}


	public override bool OnRightMouseDownHandler(UIControl reciever,string path,Vector2 pointerPosition)
	{
		return false;
	}
	

    public override bool OnTapBeginHandler(UIControl reciever, string path, Vector2 pointerPosition)
    {
        if (Main.isMobile)
        {
            if (this == reciever)
                this.PlayAnimation("base".GetHashCode());
            if (this.HaveChild(reciever))
            {
                this.PlayAnimation(reciever.name.GetHashCode());
            }
            return true;
        }
        else
        {
            // Off mobile, no animation is played and false is returned.
            return false;
        }
    }
    
	public override bool OnTapEndHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
        // FOR MOBILE
        if (Main.isMobile)
        {
            PlayAnimation("base".GetHashCode());
        }
		return true;
	}

	public override bool OnTapHandler(UIControl reciever,string path,Vector2 pointerPosition)
	{
		if (this.HaveChild(reciever))
		{
            switch (reciever.name)
            {
                case "case":
                    
                    Main.ui.UseStar(Action.toVich);
                    break;
                case "watch":
                    
                    Main.ui.UseStar(Action.toWatch);
                    break;
                case "move":

                    Main.ui.UseStar(Action.toWalk);
                    break;
                case "use":

                    Main.ui.UseStar(Action.toUse);
                    break;
                case "take":

                    Main.ui.UseStar(Action.toTake);
                    break;
                case "speak":

                    Main.ui.UseStar(Action.toSpeak);
                    break;
            }
		}
		// Any tap hides the star with fading, even a tap that matched no child.
		Show(false,true);
		return true;
	}

	public override void Show (bool show,bool attenuate = true)
	{
		// lock clicks for focused objects
		Main.ui.LockFocusedObject(show);

		// the main implementation : change object physical visibility
		base.Show(show,attenuate);
		PlayAnimation("base".GetHashCode());
	}
	
    public void ShowStar(bool show, bool turn)
    {
		this.turn = turn;
		this.Show (show);
    }

}
