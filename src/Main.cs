/*
 * Keeps the game running across location loads. Awake registers the static instance, keeps Main
 * and the camera root alive, reads settings from PlayerPrefs and wires up the sibling components.
 * Start builds the inventory catalogue and reads autosave slot 0. OpenLocation sets a loading
 * flag, and the sceneLoaded callback then hands the new Scene to InitializeLocation. All progress
 * lives in States, which is serialized as XML to one file per slot. TimeSinceAppStart is a clock
 * that stops while the app is paused.
 */
using System.Collections;                   //IEnumerator
using System.Collections.Generic;          //List<>
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Assets.Project.Scripts.Base.Scene.Delineation;
using Assets.Project.Scripts.Base.Scene.Dialog;

/// <summary>
/// The game itself: lives on the "Main" object of the start scene (with Strings, Subtitles, Speak
/// and Audio) and survives every location load together with the camera and its "ui".
/// </summary>
public class Main : MonoBehaviour
{
    /// <summary>
    /// Stored in PlayerPrefs as an int, so the member order is the saved value: RU is 0 and EN is
    /// 1.
    /// </summary>
    public enum Lang
    {
        RU,
        EN,
    }

    /// <summary>
    /// Everything about the game in progress. Per location: the Scene.Export list of that location and
    /// its dialogs, stored when the location is left or the game is saved.
    /// </summary>
    public class States
    {
        /// <summary>
        /// Scene name of the game in progress; it stays null until a location is opened, and
        /// StatesSave refuses to save while it is null.
        /// </summary>
        public string location;
        /// <summary>
        /// Set by LoadLocation only when the state of the location being left could be exported.
        /// </summary>
        public string previousLocation;
        /// <summary>
        /// Written by StatesExportScene and handed to every location in InitializeLocation.
        /// </summary>
        public string controller;
        public string timeStamp;
        /// <summary>
        /// Holds one entry per location left or saved, looked up by name in StatesFindLocation.
        /// </summary>
        public List<LocationState> locations = new List<LocationState>();
        /// <summary>
        /// Holds item names, not hashes; lookups compare each name's hash code with the id they are
        /// given.
        /// </summary>
        public List<string> inventory = new List<string>();
        /// <summary>
        /// Ids of the variables that are true; an absent id means false, and VariablesSet keeps at
        /// most one copy of each.
        /// </summary>
        public List<int> variables = new List<int>();
    }

    public class LocationState
    {
        public string name;
        public List<int> objects;
        /// <summary>
        /// StatesExportScene assigns the scene's own DialogItems list here, so the entry and the
        /// scene share one list.
        /// </summary>
        public List<DialogItem> dialogs;
    }

    public static Main instance;
    public static bool isMobile;
    /// <summary>
    /// Null while a location loads and after UnloadGame, so the settings setters and
    /// StatesExportScene check it first.
    /// </summary>
    public static Assets.Project.Scripts.Base.Scene.SceneInterface scene;
    public static UI ui;
    public static Scenario scenario;
    public static Strings strings;
    public static Subtitles subtitles;
    public static Speak speak;
    public static Audio audio;

    public Lang language = Lang.RU;
    public bool buyFullVersion = false;
    /// <summary>
    /// NewGame and LoadGame clear it; nothing else in Main sets it.
    /// </summary>
    public string storedEndScenario;

    private float volume;
    private float musicVolume;
    private bool subtitlesOn;
    private UIInterfaceType interfaceType;

    private bool paused;
    /// <summary>
    /// Time.time at the moment the pause began.
    /// </summary>
    private float pauseTime;
    /// <summary>
    /// Sum of all paused spans, subtracted by TimeSinceAppStart.
    /// </summary>
    private float pausedTotal;

    private AudioSource music;
    private AudioSource effects;
    private GameObject cameraRoot;

    private States states = new States();
    /// <summary>
    /// The same object as scene, kept with the Scene type for the calls that need it.
    /// </summary>
    private Scene location;
    /// <summary>
    /// True from OpenLocation until SceneLoaded runs, so only loads started there are set up.
    /// </summary>
    private bool loading;
    /// <summary>
    /// PNG bytes from the last StoreScreenshot, written beside every later save until they are
    /// replaced.
    /// </summary>
    private byte[] screenshot;
    /// <summary>
    /// Offset of the next hint within the location's hint range; each new location resets it to 0.
    /// </summary>
    private int hint;
    /// <summary>
    /// Filled once in Start, with one entry per distinct sprite base name.
    /// </summary>
    private List<InventoryObject> catalogue = new List<InventoryObject>();

    void Awake()
    {
        // Set first, since everything reached from here on may use Main.instance.
        instance = this;
        //---Main и камера с ui живут всю игру, локации грузятся поверх
        DontDestroyOnLoad(gameObject);
        // The whole camera hierarchy, including the ui under it, is kept; UnloadGame spares it.
        cameraRoot = Camera.main.transform.root.gameObject;
        DontDestroyOnLoad(cameraRoot);
        // Subscribed once; Main is never destroyed by a load, so the handler stays valid.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;
        isMobile = Application.isMobilePlatform;

        volume = PlayerPrefs.GetFloat("Volume", 1.0f);
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
        subtitlesOn = PlayerPrefs.GetInt("Subtitles", 1) != 0;
        // On a first run the defaults are full volume, subtitles on, the oldschool interface and
        // Russian.
        interfaceType = (UIInterfaceType)PlayerPrefs.GetInt("Interface", (int)UIInterfaceType.oldschool);
        language = (Lang)PlayerPrefs.GetInt("Language", (int)Lang.RU);

        strings = GetComponent<Strings>();
        subtitles = GetComponent<Subtitles>();
        speak = GetComponent<Speak>();
        audio = GetComponent<Audio>();
        ui = FindObjectOfType<UI>();
        scene = null;
        scenario = new Scenario();
        // The music source is added after the object's own AudioSource, which Speak and Audio
        // find with GetComponent.
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
        // Plays the location's looping background sound.
        effects = gameObject.AddComponent<AudioSource>();
        effects.loop = true;
        LoadStrings();
    }

    void Start()
    {
        // Called in Start so that the Awake of every sibling component has already run.
        subtitles.Initialize();
        speak.Initialize();
        audio.Initialize();
        //---Каталог предметов: имена спрайтов caseItems до '_', действия из AllLocations
        Delineation delineation = new Delineation();
        delineation.LoadList("AllLocations");
        foreach (Sprite sprite in Resources.LoadAll<Sprite>("caseItems"))
        {
            string name = sprite.name;
            if (name.IndexOf('_') >= 0)
            {
                // A sprite named key_2 gives the base name key; a name without an underscore is
                // kept whole.
                name = name.Remove(name.IndexOf('_'));
            }
            // Sprites that share a base name, such as key_1 and key_2, give a single catalogue
            // entry.
            if (null != InventoryFindType(name.GetHashCode()))
            {
                continue;
            }
            InventoryObject item = new InventoryObject();
            item.name = name;
            item.actions = new SceneObjectActions();
            // An item with no AllLocations entry keeps empty actions.
            delineation.SetDefault(item.actions, name);
            catalogue.Add(item);
        }
        // The autosave is the game in progress until a new one begins.
        if (StatesCanLoad(0))
        {
            // Only the states are filled here; no location opens until a game is started or
            // continued.
            states = StatesLoad(0);
        }
        ui.Initialize();
        ui.ShowIntroMenu();
    }

    // A location loaded is set up before its objects' Start and first Update.
    void SceneLoaded(UnityEngine.SceneManagement.Scene loadedScene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        if (loading)
        {
            // FindObjectOfType returns the Scene component of the newly loaded location.
            InitializeLocation(FindObjectOfType<Scene>());
        }
    }

    void Update()
    {
        // Scenarios stay frozen while the app is paused.
        if (Paused())
        {
            return;
        }
        scenario.Update();
    }

    void OnApplicationPause(bool pause)
    {
        // Repeated notifications are ignored, so a span is never counted twice and pauseTime is
        // not reset.
        if (pause == paused)
        {
            return;
        }
        // The clock stands still while paused.
        if (pause)
        {
            pauseTime = Time.time;
        }
        else
        {
            // Paused at 10 s and resumed at 25 s, pausedTotal grows by 15.
            pausedTotal += Time.time - pauseTime;
        }
        paused = pause;
    }

    public bool Paused()
    {
        return paused;
    }

    public float TimeSinceAppStart()
    {
        // While paused the value stays at the pause moment; with Time.time 40 and pausedTotal 15,
        // it returns 25.
        return (paused ? pauseTime : Time.time) - pausedTotal;
    }

    public static void LoadStrings()
    {
        if (null == strings)
        {
            // Covers a call made before Awake has set the static field.
            strings = FindObjectOfType<Strings>();
        }
        strings.Initialize();
    }

    //-----------------------------------------------------------------------
    //---Настройки

    public float SettingsGetVolume()
    {
        return volume;
    }

    public void SettingsSetVolume(float value)
    {
        volume = value;
        if (null != scene)
        {
            // The scene applies the new volume to its own sources; Speak, Audio and the ambient
            // source follow.
            scene.ApplyVolume();
        }
        speak.ApplyVolume();
        audio.ApplyVolume();
        effects.volume = volume;
    }

    public float SettingsGetMusicVolume()
    {
        return musicVolume;
    }

    public void SettingsSetMusicVolume(float value)
    {
        musicVolume = value;
        // Takes effect at once, even on a clip that is already playing.
        music.volume = musicVolume;
    }

    public bool SettingsGetSubtitles()
    {
        return subtitlesOn;
    }

    public void SettingsSetSubtitles(bool value)
    {
        // Only stored here; other code reads it through SettingsGetSubtitles.
        subtitlesOn = value;
    }

    public UIInterfaceType SettingsGetInterface()
    {
        return interfaceType;
    }

    public void SettingsSetInterface(UIInterfaceType value)
    {
        interfaceType = value;
        ui.ApplyInterface();
        if (null != scene)
        {
            scene.ApplyInterface();
        }
    }

    public Lang SettingsGetLanguage()
    {
        return language;
    }

    public void SettingsSetLanguage(Lang value)
    {
        language = value;
        LoadStrings();
        if (null != location)
        {
            // After the reload, strings are pointed back at the current location's block in the
            // new language.
            strings.SetFirstString(location.GetLocationName().GetHashCode());
        }
        Utils.UpdateText();
    }

    public void SettingsSave()
    {
        PlayerPrefs.SetFloat("Volume", volume);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
        PlayerPrefs.SetInt("Subtitles", subtitlesOn ? 1 : 0);
        PlayerPrefs.SetInt("Interface", (int)interfaceType);
        PlayerPrefs.SetInt("Language", (int)language);
        // PlayerPrefs are written only here; the setters alone change nothing on disk.
        PlayerPrefs.Save();
    }

    //-----------------------------------------------------------------------
    //---Музыка

    public void MusicSetMusic(AudioClip clip)
    {
        // The music loops, so the same clip is already playing.
        if (clip == music.clip)
        {
            // Passing null twice is also a no-op, because null equals null.
            return;
        }
        music.Stop();
        music.clip = clip;
        if (null != clip)
        {
            music.volume = musicVolume;
            // A null clip leaves the music stopped.
            music.Play();
        }
    }

    //-----------------------------------------------------------------------
    //---Вход в сервис и достижения

    public void Authorization()
    {
        // The result is ignored; isAuthorization reports the outcome.
        Social.localUser.Authenticate(success => { });
    }

    public bool isAuthorization()
    {
        return Social.localUser.authenticated;
    }

    public void LogOutSocial()
    {
        Social.SignOut();
    }

    public void AchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    public void Achievement(string name, float percent)
    {
        // The report result is ignored, and the local panel below is shown regardless.
        Social.ReportProgress(name, percent, success => { });
        string text = strings.TranslateString(name);
        AchievementPanel panel = Utils.CreatePrefabInstance<AchievementPanel>("AchievementPanel");
        // The panel finishes its animation even across a location load, then destroys itself.
        DontDestroyOnLoad(panel.gameObject);
        // Falls back to the raw achievement name when no translation exists.
        panel.Init(text != null ? text : name, percent);
    }

    //-----------------------------------------------------------------------
    //---Локации

    /// <summary>
    /// The state of the location left is kept and it becomes the previous location. Main sets the
    /// new location up once it is loaded, so it goes on when the caller's object is hidden.
    /// </summary>
    public IEnumerator LoadLocation(string name)
    {
        // From the menu there is no scene, so previousLocation stays unchanged.
        if (StatesExportScene())
        {
            states.previousLocation = states.location;
        }
        OpenLocation(name);
        // The coroutine ends at once; SceneLoaded finishes the work later.
        yield break;
    }

    public void loadLocationMap(string name)
    {
        StartCoroutine(LoadLocation(name));
    }

    private void OpenLocation(string name)
    {
        states.location = name;
        // Clearing these makes every null check treat the game as having no location until the
        // load completes.
        scene = null;
        location = null;
        loading = true;
        // Single-mode load, which replaces the current location's scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }

    private void InitializeLocation(Scene loaded)
    {
        loading = false;
        location = loaded;
        scene = loaded;
        hint = 0;
        // Runs before loaded.Initialize, so the location starts with the stored controller.
        loaded.SetActiveControllerName(states.controller);
        Camera.main.GetComponent<MainCamera>().SetFloating(loaded.IsFloatingCamera());
        MusicSetMusic(loaded.GetMusic());
        //---Звуковой фон локации
        effects.clip = loaded.GetSoundEffect();
        // Background sound follows the general volume, not the music volume.
        effects.volume = volume;
        if (null != effects.clip)
        {
            effects.Play();
        }
        // The location's strings begin at the line keyed with its name.
        strings.SetFirstString(loaded.GetLocationName().GetHashCode());
        // Runs after the controller, camera, sounds and strings are all set for this location.
        loaded.Initialize();
        ui.ApplyInterface();
    }

    public string GetPreviousLocationName()
    {
        return states.previousLocation;
    }

    /// <summary>
    /// Every entry plays the location's scenarios: the start one only while the location has no
    /// stored state, the default one always (it sets the location up; positions are not stored).
    /// </summary>
    public bool StartScenarios()
    {
        return true;
    }

    public void NewGame()
    {
        // Drops every location state, the inventory and the variables; the autosave file stays
        // until the next save.
        states = new States();
        storedEndScenario = null;
        OpenLocation("Location01");
    }

    public void ContinueGame()
    {
        LoadGame(0);
    }

    public void LoadGame(int slot)
    {
        // A missing slot file makes StreamReader throw; StatesCanLoad tells whether the slot
        // exists.
        states = StatesLoad(slot);
        // The end scenario of the location left before the save has played already.
        storedEndScenario = null;
        OpenLocation(states.location);
    }

    /// <summary>
    /// Back to the menu of the start scene: the location's objects go, Main, the camera and the ui
    /// stay. The game stays in the states, for the autosave.
    /// </summary>
    public void UnloadGame()
    {
        // From the menu there is nothing to unload.
        if (!StatesExportScene())
        {
            return;
        }
        scenario.Unload();
        speak.Remove();
        subtitles.Remove();
        audio.Remove();
        effects.Stop();
        scene.ReleaseShape();
        // Destroys every root object except Main and the camera root, which removes the location's
        // objects.
        foreach (Transform curr in FindObjectsOfType<Transform>())
        {
            if ((null == curr.parent) && (curr.gameObject != gameObject) && (curr.gameObject != cameraRoot))
            {
                // Destroy takes effect at the end of the frame.
                Destroy(curr.gameObject);
            }
        }
        scene = null;
        location = null;
        Camera.main.GetComponent<MainCamera>().SetFloating(false);
        ui.SetFocusedObject(null);
        ui.ApplyInterface();
    }

    //-----------------------------------------------------------------------
    //---Состояния и сохранения (слот 0 - автосохранение)

    private string SavePath(int slot)
    {
        // Slot 3 gives the file save3.xml in the persistent data folder.
        return Application.persistentDataPath + "/save" + slot + ".xml";
    }

    private string ShotPath(int slot)
    {
        return Application.persistentDataPath + "/shot" + slot + ".png";
    }

    private States StatesLoad(int slot)
    {
        using (StreamReader reader = new StreamReader(SavePath(slot)))
        {
            // Builds a new serializer on each load.
            return (States)new XmlSerializer(typeof(States)).Deserialize(reader);
        }
    }

    private LocationState StatesFindLocation(string name)
    {
        foreach (LocationState curr in states.locations)
        {
            if (curr.name == name)
            {
                return curr;
            }
        }
        return null;
    }

    public bool StatesFindCompletelyStoredLocationState(string name)
    {
        // A null name means the current location; any stored entry, however it was made, counts.
        return null != StatesFindLocation(name != null ? name : states.location);
    }

    public void StatesImportScene()
    {
        LocationState stored = StatesFindLocation(states.location);
        if (null != stored)
        {
            // Objects are imported first, and the scene's dialogs are replaced only when some were
            // stored.
            scene.Import(stored.objects);
            if (null != stored.dialogs)
            {
                scene.Dialogs().DialogItems = stored.dialogs;
            }
        }
    }

    public bool StatesExportScene()
    {
        if (null == scene)
        {
            return false;
        }
        LocationState stored = StatesFindLocation(states.location);
        if (null == stored)
        {
            stored = new LocationState();
            stored.name = states.location;
            // The first export of a location adds its entry.
            states.locations.Add(stored);
        }
        // A fresh list on each export keeps old data from being appended to.
        stored.objects = new List<int>();
        scene.Export(ref stored.objects);
        stored.dialogs = scene.Dialogs().DialogItems;
        states.controller = scene.GetActiveControllerName();
        return true;
    }

    public string StatesFindCurrentSceneName()
    {
        return states.location;
    }

    public bool StatesCanPlayGame()
    {
        // Play needs a location whose own scenario is idle, while storing and saving below need
        // the global scenario idle.
        return (null != scene) && !scene.IsPlayScenario();
    }

    public bool StatesCanStoreOrSave()
    {
        return (null != scene) && !scenario.IsRunning();
    }

    public bool StatesCanLoad(int slot)
    {
        // Checks only that the file exists, not that it parses.
        return File.Exists(SavePath(slot));
    }

    public bool CanContinueGame()
    {
        return StatesCanLoad(0);
    }

    public bool StatesSave(int slot)
    {
        if (null == states.location)
        {
            return false;
        }
        // Uses local time, shown per slot by StatesLoadTimeStamp.
        states.timeStamp = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm");
        // Overwrites any earlier save in the slot.
        using (StreamWriter writer = new StreamWriter(SavePath(slot)))
        {
            new XmlSerializer(typeof(States)).Serialize(writer, states);
        }
        // Until the first StoreScreenshot no shot is written, and any older shot file of the slot
        // stays.
        if (null != screenshot)
        {
            File.WriteAllBytes(ShotPath(slot), screenshot);
        }
        return true;
    }

    public string StatesLoadTimeStamp(int slot)
    {
        if (!StatesCanLoad(slot))
        {
            return null;
        }
        // Parses the whole save only to read its time stamp.
        return StatesLoad(slot).timeStamp;
    }

    public void ReplaceAutoWithNewSlot(int slot)
    {
        // Slot 0 would be copied onto itself.
        if (0 == slot)
        {
            return;
        }
        // The slot's save must exist; the autosave is overwritten.
        File.Copy(SavePath(slot), SavePath(0), true);
        if (File.Exists(ShotPath(slot)))
        {
            File.Copy(ShotPath(slot), ShotPath(0), true);
        }
    }

    /// <summary>
    /// The screen is taken before the control shows, for the next save.
    /// </summary>
    public void StoreScreenshotAndShowControl(UIControl control)
    {
        StartCoroutine(StoreScreenshot(control));
    }

    private IEnumerator StoreScreenshot(UIControl control)
    {
        // Read after rendering ends, so ReadPixels sees the full frame and the control is not yet
        // on it.
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        screenshot = texture.EncodeToPNG();
        control.Show(true);
    }

    //-----------------------------------------------------------------------
    //---Инвентарь, переменные, подсказки

    public InventoryObject InventoryFindType(int itemId)
    {
        foreach (InventoryObject curr in catalogue)
        {
            // Items are matched by the hash code of their names; the first match in catalogue
            // order wins.
            if (itemId == curr.name.GetHashCode())
            {
                return curr;
            }
        }
        return null;
    }

    public InventoryObject InventoryFind(int itemId)
    {
        foreach (string curr in states.inventory)
        {
            if (itemId == curr.GetHashCode())
            {
                // Gives the catalogue entry, or null when a held name has no catalogue entry.
                return InventoryFindType(itemId);
            }
        }
        return null;
    }

    public List<string> InventoryGetNames()
    {
        // Returns a copy, so callers cannot change the inventory through it.
        return new List<string>(states.inventory);
    }

    public void InventoryAdd(int itemId)
    {
        InventoryObject item = InventoryFindType(itemId);
        // Unknown ids and items already held are ignored, but the case view still refreshes.
        if ((null != item) && (null == InventoryFind(itemId)))
        {
            states.inventory.Add(item.name);
        }
        ui.UpdateCase();
        ui.ScrollCaseToEnd();
    }

    public void InventoryRemove(int itemId)
    {
        InventoryObject item = InventoryFind(itemId);
        if (null != item)
        {
            // List.Remove drops only the first occurrence of the name.
            states.inventory.Remove(item.name);
        }
        ui.UpdateCase();
        ui.ValidateAction(itemId);
    }

    public bool VariablesFind(int variableId)
    {
        return states.variables.Contains(variableId);
    }

    public void VariablesSet(int variableId, bool value)
    {
        // Removing first, then adding only for true, keeps at most one copy of each id.
        states.variables.Remove(variableId);
        if (value)
        {
            states.variables.Add(variableId);
        }
    }

    /// <summary>
    /// Hints of a location are the strings "Hint<short name>_1", "_2"...; each call gives the next
    /// one, and after the last the first again.
    /// </summary>
    public string HintsRead()
    {
        // For the short name Loc1 the key is HintLoc1, whose strings are the location's hints.
        int id = ("Hint" + location.GetLocationShortName()).GetHashCode();
        int first = strings.GetFirstStringIndex(id);
        int last = strings.GetLastStringIndex(id);
        if (first < 0)
        {
            // With no hints the offset stays as it was.
            return string.Empty;
        }
        // With first 10 and last 12, calls return 10, 11 and 12; the next call finds 13 past 12
        // and wraps to 10.
        if (first + hint > last)
        {
            hint = 0;
        }
        // The post-increment moves the offset on for the next call.
        return strings.GetStringByIndex(first + hint++);
    }
}
