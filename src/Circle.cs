/*
 * Shows a radial action menu around the tapped point for a scene object. UseCircle builds the verb
 * list from the object's name and the scene's GatherActions, fills one child item per verb with a
 * cursor or inventory sprite, and opens the menu. Attenuate then places the items on an arc whose
 * radius and scale grow with the show/hide attenuation, staggered in a pseudo-random order that
 * changes with each opening. Tapping an item runs the matching scenario action on the remembered
 * object, and any tap closes the menu. The focused object stays locked while the menu is shown.
 */
using Assets.Project.Scripts.Base.Scenario;
public class Circle : UIControl
{
	/// <summary>
	/// Upper bound, in degrees, on the angular spacing between neighbouring items.
	/// </summary>
	private float maxAngle = 45.0f;
	private float endRadius = 0.7f;
	public UnityEngine.Sprite[] circleSprites;
	private int numCircles;
	/// <summary>
	/// Incremented on each opening and mixed into the random seeds, so the stagger order differs
	/// every time.
	/// </summary>
	private int showCount;
	private float startAngle;
	private string selectedSceneObjectName;
	
	public override bool OnMouseEnterHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		for(int c = 0; c < numCircles; c++)
		{
			UIControl control = GetControl("item" + c + "/icon");
			if(control == reciever)
			{
				// The hovered icon grows to full size, and leaving it restores 0.75.
				control.gameObject.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
				return(true);
			}
		}
		return(true);
	}
	public override bool OnMouseLeaveHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		for(int c = 0; c < numCircles; c++)
		{
			UIControl control = GetControl("item" + c + "/icon");
			if(control == reciever)
			{
				control.gameObject.transform.localScale = new UnityEngine.Vector3(0.75f, 0.75f, 0.75f);
				return(true);
			}
		}
		return(true);
	}
	public override void Attenuate(float attenuation)
	{
		float maximumAngle = 0.0f;
		if(numCircles > 0)
		{
			// Spacing example: 3 items give 120, which is capped to 45, while 10 items give 36.
			maximumAngle = 360.0f / numCircles;
		}
		
		maximumAngle = Utils.Min(maximumAngle, maxAngle);
		
		for(int c = 0; c < numCircles; c++)
		{
			UIControl cc = GetControl("item" + c);
			
			// The seed c + showCount * numCircles ties each item's order to this opening.
			int order = Utils.ConstRandom(numCircles, c + showCount * numCircles);
			order %= numCircles;
			
			// Staggers the items. With 4 items, an item with order 2 stays at 0 until attenuation
			// passes 0.5 and is full at 0.75.
			float localAttenution = attenuation * numCircles - order;
			localAttenution = Utils.Saturate(localAttenution);
			localAttenution = Utils.Lerp(localAttenution, attenuation, 0.625f);
			localAttenution = Utils.ShakeTwice(localAttenution, Utils.ConstRandomFloat(0.4f, c + showCount * numCircles));
			localAttenution = Utils.Delinearize(localAttenution);
			cc.SetAttenuationAlpha(localAttenution);
			// Scale follows the square of the eased value, so items grow more slowly than they fly
			// out.
			float siz = localAttenution * localAttenution;
			cc.transform.localScale = new UnityEngine.Vector3(siz, siz, siz);
			// Items step by minus the spacing from startAngle, and the up vector (0, radius) is
			// rotated about Z while each item keeps its own z depth.
			float angle = startAngle + c * -maximumAngle;
			float radius = endRadius * localAttenution;
			UnityEngine.Vector3 pos = new UnityEngine.Vector3(0, radius, 0);
			pos = UnityEngine.Quaternion.AngleAxis(angle, new UnityEngine.Vector3(0, 0, 1)) * pos;
			pos.z = cc.transform.localPosition.z;
			cc.transform.localPosition = pos;
		}
	}
	public override bool OnTapHandler(
										UIControl reciever,
										string path,
										UnityEngine.Vector2 pointerPosition
									  )
	{
		if(Main.isMobile)
		{
			Main.ui.SetFocusedObject(null);
		}
		for(int c = 0; c < numCircles; c++)
		{
			UIControl control = GetControl<UISpeedButton>("item" + c + "/icon");
			if(reciever == control)
			{
				switch(control.label)
				{
					case "move":
					// When no walk scenario handles the object, the character walks to the tapped
					// point instead.
					if(false == Main.scene.ExecuteScenario(Action.toWalk, selectedSceneObjectName))
					{
						Main.scene.MoveToPoint(pointerPosition);
					}
					break;
					case "watch":
						// Names starting with 'i' show an info text keyed by the hash of INFO_
						// plus the name rather than running a scenario.
						if('i' == selectedSceneObjectName[0])
						{
							Main.ui.ShowInfo(("INFO_" + selectedSceneObjectName).GetHashCode());
						}
						else
						{
							Main.scene.ExecuteScenario(Action.toWatch, selectedSceneObjectName);
						}
						break;
					case "take":
						Main.scene.ExecuteScenario(Action.toTake, selectedSceneObjectName);
						break;
					case "use":
						Main.scene.ExecuteScenario(Action.toUse, selectedSceneObjectName);
						break;
					case "speak":
						Main.scene.ExecuteScenario(Action.toSpeak, selectedSceneObjectName);
						break;
					case "vasly":
						Main.scene.ExecuteScenario(Action.toVich, selectedSceneObjectName, "vasly");
						break;
					// Any other label is an inventory item name offered to the object.
					default:
						Main.scene.ExecuteScenario(
														Action.toGive,
														selectedSceneObjectName,
														control.label
												);
						break;
				}
				break;
			}
		}
		// The menu closes after every tap, including taps that hit no item.
		Show(false, false);
		return(true);
	}
	public bool UseCircle(
							string selectedSceneObjectName,
							UnityEngine.Vector2 pointerPosition
						  )
	{
		// On mobile devices that are not iPads and whose GetRealSizeScreen is at most 6, the menu
		// is drawn at twice its size.
		if(Main.isMobile && false == UnityEngine.SystemInfo.deviceModel.Contains("iPad") && Utils.GetRealSizeScreen() <= 6.0f)
		{
			gameObject.transform.localScale = new UnityEngine.Vector3(2.0f, 2.0f, 1.0f);
		}
		this.selectedSceneObjectName = selectedSceneObjectName;
		// Without an object the tap is a plain walk and no menu opens; false tells the caller
		// nothing was shown.
		if(null == selectedSceneObjectName)
		{
			Main.scene.MoveToPoint(pointerPosition);
			return(false);
		}
		// Tapping petka while in the toVich action only switches back to walking.
		if("petka" == selectedSceneObjectName && Main.ui.GetAction() == Action.toVich)
		{
			Main.ui.SetAction(Action.toWalk);
			return(false);
		}
		System.Collections.Generic.List<string> verbs = new System.Collections.Generic.List<string>();
		if('i' == selectedSceneObjectName[0])
		{
			verbs.Add("watch");
		}
		else if(Utils.CompareN(selectedSceneObjectName, "TRANSITION"))
		{
			verbs.Add("move");
		}
		Main.scene.GatherActions(selectedSceneObjectName, ref verbs);
		// No menu opens when there is nothing to choose or the only choice is move; the tap
		// becomes a walk instead, except for names starting with 'i'.
		if(null == verbs || verbs.Count <= 0 || (1 == verbs.Count && "move" == verbs[0]))
		{
			if('i' != selectedSceneObjectName[0] && false == Main.scene.ExecuteScenario(Action.toWalk, selectedSceneObjectName))
			{
				Main.scene.MoveToPoint(pointerPosition);
			}
			return(false);
		}
		// Area reserved around the pointer. At scale 1 this is 0.7 * 1.5 = 1.05, giving a 2.1-wide
		// square.
		float siz = endRadius * 1.5f * transform.localScale.x;
		SetPosition
					(
						pointerPosition,
						true,
						true,
						new UnityEngine.Vector2(siz * 2.0f, siz * 2.0f)
					);
		numCircles = 0;
		// Children must exist for every verb before they are filled; the count is trimmed
		// afterwards to the items that got sprites.
		SetNumChildren(verbs.Count);
		for(int c = 0; c < verbs.Count; c++)
		{
			UIControl dacroot = GetControl("item" + c);
			UISpeedButton dac = dacroot.GetControl<UISpeedButton>("icon");
			if(null != circleSprites && circleSprites.Length > 0)
			{
				dacroot.gameObject.GetComponent<UnityEngine.SpriteRenderer>().sprite = circleSprites[c % (circleSprites.Length)];
			}
			// Built-in verbs use cursor sprites. Anything else is looked up in the Case's
			// inventory sprite set, and its AssignSprites result decides whether the item counts.
			UI.Cursor2 v = null;
			switch(verbs[c])
			{
				case "move":
					v = Main.ui.FindCursor("Run");
				break;
				case "watch":
					v = Main.ui.FindCursor("Eyes");
				break;
				case "use":
					v = Main.ui.FindCursor("Hand1");
				break;
				case "take":
					v = Main.ui.FindCursor("Hand2");
				break;
				case "speak":
					v = Main.ui.FindCursor("Rot");
				break;
				case "vasly":
					v = Main.ui.FindCursor("Chip");
				break;
			}
			bool inventory = true;
			if(null != v)
			{
				dac.AssignSprites(v.sprites, null, 0, true);
			}
			else
			{
				inventory = dac.AssignSprites(Main.ui.Case().GetItemSprites(), verbs[c], 0, false);
			}
			dac.label = verbs[c];
			
			if(inventory)
			{
				numCircles++;
			}
		}
		SetNumChildren(numCircles);
		showCount++;
		Show(true);
		return(true);
	}
	
	public override void Show(bool show, bool attenuate = true)
	{
		// Focus is locked while the menu is open and released when it hides.
		Main.ui.LockFocusedObject(show);
		base.Show(show, attenuate);
	}
}
