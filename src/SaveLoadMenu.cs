/*
 * A six-slot save and load screen. Each Show reloads every slot's screenshot from persistent
 * storage and its timestamp text. The mode set beforehand by SetSaveMode or SetLoadMode decides
 * whether a slot tap saves or loads. Loading goes through the fader, whose faderLoadGame event
 * closes the menus and loads the remembered slot.
 */
using UnityEngine;
using System.IO;

public class SaveLoadMenu : UIControl
{
    // Грузить сцену или нет
    private bool saveMode = true;

    // Файл, который требуется загрузить
    private int slotToLoad;

    // Скриншоты, показанные в слотах
    private Sprite[] shots = new Sprite[6];

    /// <summary>
    /// Six slots here match the shots array and the SSlot0..5 and Slot0..5 controls.
    /// </summary>
    public override void Show(bool show, bool attenuate = true)
    {
        base.Show(show, attenuate);

        if (show)
        {
            for (int i = 0; i < 6; ++i)
            {
                // Читаем скриншот для этого файла
                Texture2D sshot = null;

                // The screenshot shown before is released before the slot is read again.
                if (null != shots[i])
                {
                    // Both the texture and the sprite are destroyed, because Sprite.Create does
                    // not take ownership of the texture.
                    Destroy(shots[i].texture);
                    Destroy(shots[i]);
                }

                string fileName = Application.persistentDataPath + "/shot" + i + ".png";
                
                if (File.Exists(fileName))
                {
                    byte[] bytes = File.ReadAllBytes(fileName);
                    // LoadImage resizes this 1x1 placeholder to the image's size; unreadable data
                    // leaves the slot empty.
                    sshot = new Texture2D(1, 1);

                    if (!sshot.LoadImage(bytes))
                    {
                        Destroy(sshot);
                        sshot = null;
                    }
                }

                if (null != sshot)
                {
                    // Присваиваем его спрайту
                    float sx = 340.0f / sshot.width;
                    float sy = 190.0f / sshot.height;

                    GetControl("SSlot" + i).GetComponent<SpriteRenderer>().sprite = shots[i] = Sprite.Create(
                        sshot, 
                        new Rect(0, 0, sshot.width, sshot.height), 
                        new Vector2(0.5f, 0.5f));
                    GetControl("SSlot" + i).GetComponent<SpriteRenderer>().transform.localScale = new Vector2(sx / 2.0f, sy / 2.0f);
                }
                else
                {
                    shots[i] = null;
                    GetControl("SSlot" + i).GetComponent<SpriteRenderer>().sprite = null;
                }

                string stamp = Main.instance.StatesLoadTimeStamp(i);

                // An empty timestamp shows a placeholder in the current language. Slot 0 also gets
                // the translated auto-save line, and each number is 1-based, so slot 0 reads "1.
                // stamp" followed by that line.
                if (string.IsNullOrEmpty(stamp)) stamp = Main.Lang.RU == Main.instance.language ? "Пусто" : "Empty";

                if(i == 0){
					stamp = stamp + "\n" + Main.strings.TranslateString("SaveLoadMenuAuto");
				} 
					
				stamp = (i+1) + ". " + stamp;
				
                GetControl<UITextButton>("Slot" + i).SetText(stamp);
            }
        }
    }

    private void SetSaveOrLoadMode(bool saveMode)
    {
        this.saveMode = saveMode;

        if (saveMode)
        {
            GetControl("LoadText").Show(false, false);
            GetControl("SaveText").Show(true);
        } else
        {
            GetControl("SaveText").Show(false, false);
            GetControl("LoadText").Show(true);
        }
    }

    public void SetSaveMode()
    {
        SetSaveOrLoadMode(true);
    }

    public void SetLoadMode()
    {
        SetSaveOrLoadMode(false);
    }

    /// <summary>
    /// Each step must succeed before the next runs, and the menu closes only after a successful
    /// save; any failure leaves it open with no message.
    /// </summary>
    private void Save(int slot)
    {
        if (null != Main.instance)
        {
            if (Main.instance.StatesCanStoreOrSave())
            {
                if (Main.instance.StatesExportScene())
                {
                    if (Main.instance.StatesSave(slot))
                    {
						Show(false, true);

                    }
                }
            }
        }
    }

    private void Load(int slot)
    {
        if (null != Main.instance)
        {
            if (Main.instance.StatesCanLoad(slot))
            {
                // The slot is remembered for OnUIEvent, because the load itself waits for the
                // fader.
                slotToLoad = slot;

                GetControl("../fader").GetComponent<UIFader>().Set("loading".GetHashCode(), "faderLoadGame");
            }
        }
    }

    public override bool OnUIEvent(string eventName)
    {
        switch (eventName)
        {
			case "faderLoadGame":
			{
                // The menus that may have opened this one are hidden before loading. The loaded
                // slot then replaces the auto slot.
                Show(false, false);

                GetControl<SettingsMenu>("../SettingsMenu").Show(false, false);

                GetControl<MainMenu>("../MainMenu").Show(false, false);

                Main.instance.LoadGame(slotToLoad);

				Main.instance.ReplaceAutoWithNewSlot(slotToLoad);

				return true;
			}

            default:
                return false;
        }
    }

	public override bool OnTapHandler(UIControl reciever, string path, Vector2 pointerPosition)
	{
	    if ("Back" == path)
	    {
	        Show(false, true);
	        return true;
	    }

		int slot;
		// A path such as Slot3 gives slot 3; a suffix that is not an integer matches nothing and
		// is still reported as handled.
		if (Utils.CompareN(path, "Slot") &&  int.TryParse(path.Substring("Slot".Length), out slot)) 
		{
			if (saveMode)
			{
			    Save(slot);
			}
			else
			{
			    Load(slot);
			}
			
			return true;
		} 

    	return true;
	}
}
