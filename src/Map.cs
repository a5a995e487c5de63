/*
 * A clickable map of locations. On initialisation it clears generated children, lets subclasses
 * add locations through AddLocation, and then gives every speed button the highlight material. A
 * tap on a location stores its label and starts a fader. The fader's mapLoadScene event hides the
 * map and loads the stored location. Pointer enter, tap begin and tap end update the UI focus.
 */
using UnityEngine;

public class Map : UIControl
{
	// Рендеринг
	public Sprite[] sprites;
	public Material highlightMaterial;

	/// <summary>
	/// Number of generated item children; it names the next one, so the first is item0.
	/// </summary>
	private int numLocations;

    //--------------------------------------------------------------------------
    //-
    //--------------------------------------------------------------------------
    private void RemoveLocations()
    {
        SetNumChildren(0);

        numLocations = 0;
    }

    //--------------------------------------------------------------------------
    //-
    //--------------------------------------------------------------------------
    protected void AddLocation(string name)
    {
		Sprite empty = null;

		if (null != sprites)
		{
			foreach(Sprite sprite in sprites)
			{
				if ("EMPTY" == sprite.name)
				{
					empty = sprite;
				}
			}
		}

		if (null != empty)
        {
			foreach(Sprite sprite in sprites)
			{
				if (!Utils.CompareN(sprite.name, name))
				{
					continue;
				}
            	Sprite[] spritesToAssign = new Sprite[2];

	            spritesToAssign[0] = empty;
                spritesToAssign[1] = sprite;

	            SetNumChildren(numLocations + 1);

				UISpeedButton c = GetControl<UISpeedButton>("item" + numLocations);

	            ++numLocations;

	            c.AssignSprites(spritesToAssign, null, 1, false);
	            c.PlayAnimation("ON".GetHashCode());

	            if (null != c.GetComponent<PolygonCollider2D>())
	            {
	                Destroy(c.GetComponent<PolygonCollider2D>());
	            }

	            // A new PolygonCollider2D is fitted by Unity to the renderer's current sprite,
	            // which is why it is added between the ON and OFF animations.
	            c.gameObject.AddComponent<PolygonCollider2D>();

	            c.PlayAnimation("OFF".GetHashCode());

                // The Location prefix lets OnTapHandler recognise the item as a location.
                c.label = "Location" + name;

				if (Main.isMobile)
				{
					c.GetComponent<SpriteRenderer>().material = highlightMaterial;
				}
            }
        }
    }

    /// <summary>
    /// Hook that subclasses override to call AddLocation; the base map adds nothing.
    /// </summary>
    protected virtual void SetLocations()
    {

    }

    //--------------------------------------------------------------------------
    //-
    //--------------------------------------------------------------------------
    public override void SceneObjectInitialize()
    {
        // Old items are removed before SetLocations runs, so repeated initialisation does not
        // duplicate them.
        base.SceneObjectInitialize();

        RemoveLocations();

        SetLocations();

		if (!Main.isMobile)
		{
			GetControl("Close").Show(false, false);
		}

		for(int i = 0; i < transform.childCount; ++i)
		{
			Transform ci = transform.GetChild(i);
			UISpeedButton usb = ci.gameObject.GetComponent<UISpeedButton>();

			if (null != usb)
			{
				// The close button keeps its own material and behaviour.
				if (GetControl("CLOSE") == usb)
				{
					continue;
				}

                usb.GetComponent<Renderer>().material = highlightMaterial;

				// On mobile, locations stay in their ON state and the speed effect is turned off.
				if (Main.isMobile)
				{
					usb.PlayAnimation("ON".GetHashCode());

					usb.enableSpeed = false;
					usb.speedColor = Color.red;
				}
			}
		}
    }

    /// <summary>
    /// Set by a location tap and cleared once the mapLoadScene event consumes it.
    /// </summary>
    string loacationToLoad;

    public override bool OnUIEvent(string eventName)
    {
        switch (eventName)
        {
			case "mapLoadScene":
			{
				Show(false, false);

				if (null != loacationToLoad)
                {
	                Main.instance.loadLocationMap(loacationToLoad);
	            }

	            loacationToLoad = null;
				return true;
			}

            default:
                return false;
        }
    }

	public override bool OnTapHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
        if (Utils.CompareN(reciever.label, "Location"))
        {
	        // The full label, prefix included, is what loadLocationMap receives.
	        loacationToLoad = reciever.label;
	
	        GetControl("../fader").GetComponent<UIFader>().Set("loading".GetHashCode(), "mapLoadScene");
	        return true;
        }
	    else
	    if (GetControl("CLOSE") == reciever)
	    {
	        Show(false);
			return true;
	    }

    	return true;
	}

    /// <summary>
    /// A right click anywhere closes the map immediately, without attenuation.
    /// </summary>
    public override bool OnRightMouseDownHandler(UIControl reciever, string path, Vector2 pointerPosition)
    {
        Show(false, false);
		return true;
    }

	public override bool OnMouseEnterHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
		Main.ui.SetFocusedObject(reciever.name);
		return true;
	}

	public override bool OnTapBeginHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
		Main.ui.SetFocusedObject(reciever.name);
		return true;
	}

	public override bool OnTapEndHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
		Main.ui.SetFocusedObject(string.Empty);
		return true;
	}
}
