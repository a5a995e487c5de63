using Assets.Project.Scripts.Base.Scenario;
using Assets.Project.Scripts.Base.Scene;
public class Case : UIControl
{
	private const int numItems = 6;

	private UnityEngine.Sprite[] itemSprites = null;
	public UnityEngine.Sprite[] GetItemSprites()
	{
		if(null == itemSprites)
		{
			itemSprites = UnityEngine.Resources.LoadAll<UnityEngine.Sprite>("caseItems");
		}
		return(itemSprites);
	}
	
	public void ScrollItemsToEnd()
	{
		scrollOffset = 9999;
		UpdateItems();
	}
	
	private int scrollOffset = 0;
	public void UpdateItems()
	{
		/* update hud's items */
		System.Collections.Generic.List<string> items;
		if(null != Main.scene){items = Main.instance.InventoryGetNames();}
		else{items = new System.Collections.Generic.List<string>();}
		int maxScrollOffset = (items.Count - numItems) / 2;
		if(maxScrollOffset * 2 + numItems < items.Count)
		{
			maxScrollOffset++;
		}
		scrollOffset = UnityEngine.Mathf.Min(scrollOffset, maxScrollOffset);
		scrollOffset = UnityEngine.Mathf.Max(scrollOffset, 0);
		int itemOffset = scrollOffset << 1;
		
		for(int c = 0; c < numItems; c++)
		{
			UISpeedButton case_c = GetControl<UISpeedButton>("Item" + (c + 1));
			if((c + itemOffset) >= items.Count)
			{
				case_c.Show(false, false);
			}
			else
			{
				case_c.AssignSprites(GetItemSprites(), items[c + itemOffset], 1, false);
				case_c.label = items[c + itemOffset];
				case_c.Show(true, false);
			}
		}
		
		GetControl<UISpeedButton>("Chipper").enableSpeed = false;
		if(Main.ui.GetAction() == Action.toVich)
		{
			GetControl<UISpeedButton>("Chipper").PlayAnimation("ON".GetHashCode());
		}
		else
		{
			GetControl<UISpeedButton>("Chipper").PlayAnimation("OFF".GetHashCode());
		}
	}
	
	public override void Show(bool show, bool attenuate = true)
	{
		base.Show(show, attenuate);
		if(Visible)
		{
			UpdateItems();
			GetControl<UISpeedButton>("Chipper").Show
				(
					null != Main.scene && Main.scene.FindController("vasly"),
					false
				);
			GetControl<UISpeedButton>("Map").Show
				(
					null != Main.scene && MapPart.noneMap != Main.scene.GetCurrentMap(),
					false
				);
			GetControl<UISpeedButton>("Hint").Show
				(
					UIInterfaceType.kiddy == Main.instance.SettingsGetInterface(),
					false
				);
		}
	}
	public override bool OnRightMouseDownHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		return(false);
	}
	public override bool OnMouseEnterHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		if(Main.strings.GetFirstStringIndex(("Case"+reciever.name).GetHashCode()) >= 0)
		{
			Main.ui.SetFocusedObject("Case"+reciever.name);
			return(true);
		}
		for(int c = 0; c < numItems; c++)
		{
			UISpeedButton itemc = GetControl<UISpeedButton>("Item" + (c + 1));
			if(reciever.name == itemc.name)
			{
				Main.ui.SetFocusedObject(itemc.label);
				return(true);
			}
		}
		Main.ui.SetFocusedObject(null);
		return(true);
	}
	public override bool OnMouseLeaveHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition)
	{
		Main.ui.SetFocusedObject(null);
		return(true);
	}
	public void ScrollLeft()
	{
		scrollOffset--;
		UpdateItems();
	}
	public void ScrollRight()
	{
		scrollOffset++;
		UpdateItems();
	}
	public override bool OnTapHandler(
										UIControl reciever,
										string path,
										UnityEngine.Vector2 pointerPosition
									  )
	{
		if(HaveChild(reciever))
		{
			switch(reciever.name)
			{
				case "Close": Show(false);return(true);
				case "Disketa": Show(false); GetControl("../settingsMenu").Show(true, false);return(true);
				case "Map":
					if(MapPart.noneMap != Main.scene.GetCurrentMap())
					{
						Main.ui.Case().Show(false);
						Main.ui.Star().Show(false);
						Main.ui.Map().Show(true);
					}
					return(true);
				case "ScrollR": ScrollRight(); return(true);
				case "ScrollL": ScrollLeft(); return(true);
				case "Chipper": 
					if(Main.ui.GetAction() == Action.toVich)
					{
						Main.ui.SetAction(Action.toWalk);
					}
					else if(true == Main.scene.FindController("vasly"))
					{
						Main.ui.SetAction(Action.toVich);
					}
					UpdateItems();
					return(true);
				case "Hint":
					StartCoroutine(Hint());
					return(true);
				case "HideConsole":
					Show(false);
					GetControl("../Console").Show(true, false);
					return(true);
			}
			for(int c = 0; c < numItems; c++)
			{
				UISpeedButton itemc = GetControl<UISpeedButton>("Item" + (c + 1));
				if(reciever.name == itemc.name)
				{
					Main.ui.SelectItem(itemc.label, pointerPosition);
					return(true);
				}
			}
		}
		if(false == Trace(pointerPosition))
		{
			Show(false);
		}
		return(true);
	}

	private System.Collections.IEnumerator Hint()
	{
		if(false == Main.instance.buyFullVersion)
		{
			yield return(new UnityEngine.WaitForEndOfFrame());
		}
		Info info = GetControl<Info>("../Info");
		if(null != info)
		{
#if !UNITY_WEBGL
#if UNITY_5_5_OR_NEWER
			UnityEngine.Analytics.Analytics.CustomEvent("callHint");
#else
			UnityEngine.Analytics.UnityAnalytics.CustomEvent("callHint");
#endif
#endif
			info.SetText(Main.instance.HintsRead());
			info.Show(true);
		}
	}
}
