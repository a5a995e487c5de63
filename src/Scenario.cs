/*
 * Turns scenario text into a list of word arrays, checking each first word against commandNames,
 * and then runs them from Update, which executes commands one after another in a single call until
 * one of them leaves a wait set. The fields commands, current and wait are the shared state.
 * commands is null whenever nothing runs, and current is the index of the next command. Because
 * current is advanced before Execute, commands[current - 1] is always the command that opened the
 * current wait. Waiting polls that wait each Update, SkipCommand ends or shortens it on a click,
 * and EndWait undoes what speak and showAnim started; End closes any open wait, clears commands
 * and notifies the scene.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Assets.Project.Scripts.Base.Scenario;

/// <summary>
/// Интерпретатор сценариев. Строка сценария: "команда аргументы" через пробел; имена передаются как
/// GetHashCode(), слово из цифр - как число (как в Strings). Команды выполняются по очереди в Update,
/// ожидающая команда держит сценарий до конца ожидания.
/// </summary>
public class Scenario : ScenarioInterface
{
    /// <summary>
    /// Kind of wait left by the last executed command; Waiting picks its check by it, and
    /// SkipCommand treats each kind differently.
    /// </summary>
    private enum Wait
    {
        none,
        time,       // до waitTime (waitMove, speak, sound, wait, showAnim)
        animation,  // пока играют анимации play
        fader,      // пока фейдер не проявился
        credits,    // пока показаны титры
    }

    /// <summary>
    /// Load accepts a line only if its first word is in this list, and Execute switches on the same
    /// strings, so a new command has to be added in both places.
    /// </summary>
    private static readonly string[] commandNames =
    {
        "abortOnClick", "move", "waitMove", "stop", "turn", "setPos", "jump", "anim", "play", "speak",
        "sound", "wait", "quake", "dialog", "show", "hide", "take", "drop", "select", "set", "reset",
        "controller", "info", "showAnim", "fader", "removeFader", "credits", "camera", "cameraTo",
        "achievement", "f2p", "saveAndLoadScene",
    };

    private List<string[]> commands = null;
    private int current;
    private bool abortOnClick;
    private Wait wait;
    private float waitTime;
    /// <summary>
    /// Objects of the last play command, kept so Waiting and SkipCommand can poll or skip them; an
    /// empty array when none were found.
    /// </summary>
    private SceneObject[] playObjects;

    public bool Load(TextAsset textAsset)
    {
        return Load(textAsset.text);
    }

    /// <summary>
    /// Пустой сценарий или неизвестная команда: false, текущий сценарий не меняется. Сами команды
    /// начинают выполняться со следующего Update.
    /// </summary>
    public bool Load(string text)
    {
        List<string[]> lines = new List<string[]>();
        // Both Windows and Unix line endings split lines, runs of spaces separate words, and blank
        // or space-only lines are skipped.
        foreach (string line in text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None))
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (System.Array.IndexOf(commandNames, words[0]) < 0)
            {
                Debug.LogWarningFormat("Scenario: unknown command {0}", words[0]);
                return false;
            }
            lines.Add(words);
        }
        if (lines.Count == 0)
        {
            return false;
        }
        commands = lines;
        // The new list is installed only after every line has passed, resetting the position, the
        // abort flag and the wait.
        current = 0;
        abortOnClick = false;
        wait = Wait.none;
        return true;
    }

    public void Unload()
    {
        if (IsRunning())
        {
            End();
        }
    }

    public bool IsRunning()
    {
        return commands != null;
    }

    /// <summary>
    /// Нажатие во время сценария: после abortOnClick прерывает весь сценарий; иначе заканчивает
    /// текущее ожидание. play и credits пропускают анимацию/титры и ждут дальше, пока те идут;
    /// waitMove пропускается только двойным нажатием, и идущий сразу оказывается в конце пути.
    /// </summary>
    public void SkipCommand(bool dblClick)
    {
        if (!IsRunning())
        {
            return;
        }
        // Once abortOnClick has run, any click, single or double, stops all controllers and ends
        // the scenario, whatever it is waiting for.
        if (abortOnClick)
        {
            Main.scene.StopAllConstrollers();
            End();
            return;
        }
        // Time and fader waits fall through to EndWait below, so one click ends them at once;
        // animation and credits waits only skip and stay set until Waiting sees them finished.
        switch (wait)
        {
        case Wait.none:
            return;
        case Wait.animation:
            foreach (SceneObject so in playObjects)
            {
                so.SkipAnimation();
            }
            return;
        case Wait.credits:
            Main.ui.SkipCredits();
            return;
        }
        // wait is not none here, so at least one command has run and current - 1 is the one that
        // set this wait.
        string[] words = commands[current - 1];
        if ("waitMove" == words[0])
        {
            if (!dblClick)
            {
                return;
            }
            Main.scene.Stop(ToId(words[1]), true);
        }
        EndWait();
    }

    public void Update()
    {
        // Every command that sets no wait runs within one call. Example: for "move a b", "wait 2",
        // "take x", the first Update runs move and wait and returns; once 2 seconds have passed, a
        // single Update ends the wait, runs take, then calls End because current reaches Count.
        while (IsRunning())
        {
            if (wait != Wait.none)
            {
                if (Waiting())
                {
                    return;
                }
                EndWait();
            }
            if (current >= commands.Count)
            {
                End();
                return;
            }
            // Execute may call End itself (saveAndLoadScene), which makes IsRunning false and
            // leaves the loop.
            Execute(commands[current++]);
        }
    }

    private bool Waiting()
    {
        switch (wait)
        {
        case Wait.time:
            // waitTime is an absolute time on the TimeSinceAppStart clock, set by WaitFor.
            return Main.instance.TimeSinceAppStart() < waitTime;
        case Wait.animation:
            foreach (SceneObject so in playObjects)
            {
                // The wait lasts while any object of the play command still reports its animation;
                // with no objects it ends on the first check.
                if (so.ListenAnimation())
                {
                    return true;
                }
            }
            return false;
        case Wait.fader:
            // Inverted: the wait holds until CheckFader returns true.
            return !Main.ui.CheckFader();
        case Wait.credits:
            return Main.ui.CheckCredits();
        }
        return false;
    }

    private void WaitFor(float seconds)
    {
        wait = Wait.time;
        // Example: at 10.5 s, "wait 2" sets the deadline to 12.5 s; a duration of 0 or less ends
        // at the next check.
        waitTime = Main.instance.TimeSinceAppStart() + seconds;
    }

    private void EndWait()
    {
        // Only speak and showAnim need undoing; every other wait just clears the flag.
        string[] words = commands[current - 1];
        if ("speak" == words[0])
        {
            Main.scene.SpeakEnd(ToId(words[1]));
            Main.speak.Remove();
            Main.subtitles.Remove();
        }
        else if ("showAnim" == words[0])
        {
            // ShowAnim без анимации прячет её
            Main.ui.ShowAnim(0);
        }
        wait = Wait.none;
    }

    private void End()
    {
        // Closing an open wait first lets speak and showAnim clean up even when the scenario is
        // aborted or ended by saveAndLoadScene.
        if (wait != Wait.none)
        {
            EndWait();
        }
        // commands is cleared before OnEndScenario, so IsRunning is already false inside that
        // callback.
        commands = null;
        if (Main.scene != null)
        {
            Main.scene.OnEndScenario();
        }
    }

    private void Execute(string[] words)
    {
        SceneObject[] objects;
        switch (words[0])
        {
        case "abortOnClick":
            abortOnClick = true;
            break;
        case "move":
            Main.scene.SetMove(ToId(words[1]), ToId(words[2]));
            break;
        case "waitMove":
            WaitFor(Main.scene.SetMove(ToId(words[1]), ToId(words[2])));
            break;
        case "stop":
            Main.scene.Stop(ToId(words[1]));
            break;
        case "turn":
            Main.scene.Turn(ToId(words[1]), ToId(words[2]));
            break;
        case "setPos":
            Main.scene.SetPos(ToId(words[1]), ToFloat(words[2]), ToFloat(words[3]));
            break;
        case "jump":
            Main.scene.Jump(ToId(words[1]), ToId(words[2]));
            break;
        case "anim":
            Main.scene.BaseAction(ToId(words[1]), ToId(words[2]));
            break;
        case "play":
            // A null result becomes an empty array so that Waiting and SkipCommand can loop over
            // it.
            playObjects = Main.scene.FindSceneObjects(ToId(words[1])) ?? new SceneObject[0];
            foreach (SceneObject so in playObjects)
            {
                so.PlayAnimation(ToId(words[2]));
            }
            wait = Wait.animation;
            break;
        case "speak":
            // субтитры раньше голоса: без звукового файла Speak берёт длительность из длины субтитров
            Main.scene.SpeakBegin(ToId(words[1]));
            Main.subtitles.Set(ToId(words[1]), ToId(words[2]));
            WaitFor(Main.speak.Set(ToId(words[1]), ToId(words[2])));
            break;
        case "sound":
            WaitFor(Main.audio.Set(ToId(words[1])));
            break;
        case "wait":
            WaitFor(ToFloat(words[1]));
            break;
        case "quake":
            Main.scene.SetQuake(ToId(words[1]));
            break;
        case "dialog":
            Main.scene.RunDialog(ToId(words[1]));
            break;
        case "show":
        case "hide":
            objects = Main.scene.FindSceneObjects(ToId(words[1]));
            if (objects != null)
            {
                foreach (SceneObject so in objects)
                {
                    // show and hide share this branch; the command word alone chooses the active
                    // state.
                    so.gameObject.SetActive("show" == words[0]);
                }
            }
            Main.ui.ValidateAction(0);
            break;
        case "take":
            Main.instance.InventoryAdd(ToId(words[1]));
            break;
        case "drop":
            Main.instance.InventoryRemove(ToId(words[1]));
            break;
        case "select":
            Main.ui.SelectItem(ToId(words[1]));
            break;
        case "set":
        case "reset":
            // set stores true and reset stores false for the same variable id.
            Main.instance.VariablesSet(ToId(words[1]), "set" == words[0]);
            break;
        case "controller":
            // The controller name is passed as the raw word, not through ToId, as are the
            // achievement and location names below.
            Main.scene.SetActiveControllerName(words[1]);
            Main.scene.SetupActiveController();
            break;
        case "info":
            Main.ui.ShowInfo(ToId(words[1]));
            break;
        case "showAnim":
            WaitFor(Main.ui.ShowAnim(ToId(words[1])));
            break;
        case "fader":
            Main.ui.SetFader(ToId(words[1]), null);
            wait = Wait.fader;
            break;
        case "removeFader":
            Main.ui.RemoveFader();
            break;
        case "credits":
            Main.ui.SetCredits();
            wait = Wait.credits;
            break;
        case "camera":
            // Only the word "on" turns floating on; any other word turns it off.
            Camera.main.GetComponent<MainCamera>().SetFloatingToggle("on" == words[1]);
            break;
        case "cameraTo":
            Camera.main.GetComponent<MainCamera>().SetFloatingTo(Main.scene.FindSceneObject(ToId(words[1])).transform.position);
            break;
        case "achievement":
            Main.instance.Achievement(words[1], ToFloat(words[2]));
            break;
        case "f2p":
            Main.ui.ShowF2PWindow2();
            break;
        case "saveAndLoadScene":
            // сценарий заканчивается до загрузки: новая локация запускает свой
            End();
            Main.instance.StartCoroutine(Main.instance.LoadLocation(words[1]));
            break;
        }
    }

    /// <summary>
    /// A word that parses as an int, sign included, is used as is, so "12" gives 12 and "-3" gives
    /// -3; any other word gives its string hash.
    /// </summary>
    private static int ToId(string word)
    {
        int id;
        if (!int.TryParse(word, out id))
        {
            id = word.GetHashCode();
        }
        return id;
    }

    private static float ToFloat(string word)
    {
        // InvariantCulture makes "1.5" read as one and a half under any system locale; a word that
        // is not a number makes float.Parse throw a FormatException out of Execute and Update.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
