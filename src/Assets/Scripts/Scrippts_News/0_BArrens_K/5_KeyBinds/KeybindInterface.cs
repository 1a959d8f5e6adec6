/*
 * Drives one row of the key binding screen: two buttons with text labels show the main and
 * alternate key of a Keybind, change color on hover, and start a capture that waits for the next
 * key pressed. Initialize stores the color block and hooks the hover handlers. Set or
 * SetDefaultKeys supplies the Keybind and redraws the labels, and AssignKey writes the captured
 * key straight into that Keybind. The static AssigningKey flag is shared by every row, so hover
 * coloring stops on all rows while any capture runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[Serializable]
public class KeyConnection
{
    public Button button;
    public Text text;
}

public class KeybindInterface : MonoBehaviour
{
    public static bool AssigningKey = false;


    [Tooltip("Used when saving and loading keybinds")]
    [SerializeField] string identifier = string.Empty;
    [SerializeField] KeyCode mainKeyDefault;
    [SerializeField] KeyCode altKeyDefault;

    [Space(20)]
    [SerializeField] KeyConnection mainKey = null;
    [SerializeField] KeyConnection altKey = null;

    [SerializeField] bool allowMouseKeybinds = true;

    Keybind keybind;
    ColorBlock colorblock;

    public Keybind Keybind => keybind;

    public string Identifier => identifier;


    /// <summary>
    /// Expects each assigned button to carry an EventTrigger component; the handlers are appended,
    /// so calling this twice registers each one twice.
    /// </summary>
    public void Initialize(ColorBlock colorblock)
    {
        this.colorblock = colorblock;
        if (mainKey.text != null) mainKey.text.color = colorblock.normalColor;
        if (altKey.text != null) altKey.text.color = colorblock.normalColor;

        if (mainKey.button != null)
        {
            EventTrigger eventTrigger = mainKey.button.GetComponent<EventTrigger>();

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            entry.callback.AddListener((eventData) => { PointerEnter(mainKey); });
            eventTrigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerExit;
            entry.callback.AddListener((eventData) => { PointerExit(mainKey); });
            eventTrigger.triggers.Add(entry);
        }

        if (altKey.button != null)
        {
            EventTrigger eventTrigger = altKey.button.GetComponent<EventTrigger>();

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            entry.callback.AddListener((eventData) => { PointerEnter(altKey); });
            eventTrigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerExit;
            entry.callback.AddListener((eventData) => { PointerExit(altKey); });
            eventTrigger.triggers.Add(entry);
        }
    }

    public void Set(Keybind keybind)
    {
        this.keybind = keybind;
        Refresh();
    }

    public void SetDefaultKeys()
    {
        // Builds a fresh Keybind from the inspector defaults instead of editing the current one,
        // so any object still holding the old Keybind is not changed.
        keybind = new Keybind(Identifier, mainKeyDefault, altKeyDefault);
        Refresh();
    }

    public void StartAssignMainKey()
    {
        StartCoroutine(AssignKey(0));
    }

    public void StartAssignAltKey()
    {
        StartCoroutine(AssignKey(1));
    }

    public void PointerEnter(KeyConnection key)
    {
        if (!AssigningKey) key.text.color = colorblock.highlightedColor;
    }

    public void PointerExit(KeyConnection key)
    {
        if (!AssigningKey) key.text.color = colorblock.normalColor;
    }

    /// <summary>
    /// Needs keybind to be set first, because the captured key is written into it.
    /// </summary>
    private IEnumerator AssignKey(int key)
    {
        AssigningKey = true;

        Text text = key == 1 ? altKey.text : mainKey.text;
        text.text = "-";
        text.color = colorblock.highlightedColor;

        while (true)
        {
            //All keys share this bool, so can be outside of the 'for' loop
            if (Input.anyKeyDown)
            {
                bool doBreak = false;
                // Every KeyCode is checked for being held, and each match overwrites the previous
                // one, so with two keys held the one later in KeyCode order is kept.
                foreach (KeyCode kcode in Enum.GetValues(typeof(KeyCode)))
                {
                    if (Input.GetKey(kcode))
                    {

                        // Mouse buttons are recognised only by their enum name containing "Mouse",
                        // for example Mouse0, and are skipped when allowMouseKeybinds is off.
                        if (!allowMouseKeybinds && kcode.ToString().Contains("Mouse", StringComparison.OrdinalIgnoreCase))
                        {
                            doBreak = false;
                            continue;
                        }

                        doBreak = true;
                        if (key == 0) keybind.MainKey = kcode;
                        else keybind.AltKey = kcode;
                    }
                }

                //Sets the value outside of the loop
                if (doBreak)
                {
                    Refresh();
                    break;
                }
            }

            // Waiting one frame per pass keeps the loop polling without blocking the game.
            yield return null;
        }

        // Reached only after a key is accepted, so AssigningKey stays true until then.
        text.color = colorblock.normalColor;
        AssigningKey = false;
    }

    private void Refresh()
    {
        if (mainKey.text != null) mainKey.text.text = keybind.MainKey.ToShortString();
        if (altKey.text != null) altKey.text.text = keybind.AltKey.ToShortString();

    }
}
