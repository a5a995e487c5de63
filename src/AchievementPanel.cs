/*
 * Shows an achievement pop-up a single time. Init starts a coroutine that waits, looks up the
 * panel's child elements by name, slides the panel down, fades in the texts, fills a circle up to
 * the given percentage, and fades in a cup only at 100. It then fades everything out and destroys
 * its own GameObject. The looked-up elements live in fields that only this coroutine fills and
 * uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : MonoBehaviour
{
    private Image circle;
    private Image cup;
    private Image BG;
    private Text achievementUnlocked;
    private Text percent;
    private RectTransform panel;
    private Text text;

    private float procentInt;

    public void Init(string textAchievement, float procAchievement)
    {
        // The percentage is expected on a 0–100 scale, because the coroutine divides it by 100 to
        // get the circle's fill.
        StartCoroutine(Animation(textAchievement, procAchievement));
    }

    private IEnumerator Animation(string textAchievement, float procAchievement)
    {
        yield return new WaitForSeconds(1.5f);
        procentInt = procAchievement;
        text = GetObjectByName<Text>("Text");
        if (text != null)
        {
            text.text = textAchievement;
        }
        circle = GetObjectByName<Image>("circle");
        cup = GetObjectByName<Image>("cup");
        BG = GetObjectByName<Image>("BG");
        achievementUnlocked = GetObjectByName<Text>("achievementUnlocked");
        percent = GetObjectByName<Text>("percent");
        panel = GetObjectByName<RectTransform>("Panel");
        yield return new WaitForSeconds(0.1f);
        // If the circle is missing, the coroutine stops here and the pop-up stays on screen
        // without ever being destroyed.
        if (circle == null)
        {
            yield break;
        }
        // Each wait below is shorter than a frame, so each pass moves the panel 5 units at frame
        // rate until its y reaches 0 or below.
        while (panel.localPosition.y > 0)
        {
            panel.localPosition = new Vector3(panel.localPosition.x, panel.localPosition.y - 5);
            yield return new WaitForSeconds(0.0001f);
        }
        float alpha = 0;
        // Alpha steps by 0.02 until it reaches 0.8, which takes about 40 steps.
        while (alpha < 0.8f)
        {
            alpha += 0.020f;
            text.color = new Color(1, 1, 1, alpha);
            achievementUnlocked.color = new Color(1, 1, 1, alpha);
            yield return new WaitForSeconds(0.010f);
        }
        float fill = 0;
        // Example: 50 gives lim 0.5, so fill climbs 0.02, 0.04 and on for about 25 steps, showing
        // 2%, 4% and so on.
        float lim = procentInt / 100f;

        while (fill < lim)
        {
            yield return new WaitForSeconds(0.001f);
            fill += 0.02f;
            percent.text = Convert.ToString(Convert.ToInt32(fill * 100));
            percent.text += "%";
            circle.fillAmount = fill;
        }
        // Float steps can overshoot lim, so the exact given value replaces the last step's text.
        percent.text = procentInt + "%";
        yield return new WaitForSeconds(0.5f);
        if (procentInt == 100f)
        {
            percent.text = string.Empty;
            alpha = 0;
            while (alpha < 0.8f)
            {
                alpha += 0.010f;
                cup.color = new Color(1, 1, 1, alpha);
                yield return new WaitForSeconds(0.010f);
            }
        }
        yield return new WaitForSeconds(1.0f);
        // Every element fades by 0.01 per step, and the loop is timed on the text, which starts
        // near 0.8.
        while (text.color.a > 0)
        {
            percent.color = new Color(1, 1, 1, percent.color.a - 0.01f);
            BG.color = new Color(1, 1, 1, BG.color.a - 0.01f);
            cup.color = new Color(1, 1, 1, cup.color.a - 0.01f);
            text.color = new Color(1, 1, 1, text.color.a - 0.01f);
            achievementUnlocked.color = new Color(1, 1, 1, achievementUnlocked.color.a - 0.01f);
            circle.color = new Color(1, 1, 1, circle.color.a - 0.01f);
            yield return new WaitForSeconds(0.010f);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Searches this panel and its children by name, so panels shown at once keep to their own
    /// objects; returns the default when none has that name.
    /// </summary>
    public T GetObjectByName<T>(string name)
    {
        foreach (Transform findObject in GetComponentsInChildren<Transform>())
        {
            if (name == findObject.name)
            {
                return findObject.GetComponent<T>();
            }
        }
        return default(T);
    }

    /// <summary>
    /// Unlike GetObjectByName, this checks only the direct children of parentObject and returns
    /// null when no child has that name.
    /// </summary>
    public static GameObject FindGameObject(string name, GameObject parentObject)
    {
        for (int i=0; i<parentObject.transform.childCount; i++)
        {
            if (name == parentObject.transform.GetChild(i).gameObject.name)
            {
                return parentObject.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

}
