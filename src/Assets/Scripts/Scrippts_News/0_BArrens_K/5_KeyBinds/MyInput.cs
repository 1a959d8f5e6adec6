/*
 * Answers gameplay input queries by identifier, looking each one up in the static Keybinds
 * dictionary that other code fills. Every query first checks that the pause menu is not the active
 * menu. It returns false or 0 when the pause menu is active or when no keybind matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MyInput : MonoBehaviour
{
    #region Static

    public static Dictionary<string, Keybind> Keybinds = new Dictionary<string, Keybind>();

    public static bool CanGetInput => CanvasHelper.ActiveMenu != MenuType.PauseMenu;

    #endregion

    #region Methods
    public static bool GetButtonDown(string identifier)
    {
        if (!CanGetInput)
            return false;


        Keybind keybind = IdentifierToKeybind(identifier);

        if (keybind == null)
            return false;

        // A key set to KeyCode.None is skipped, so a binding with only a main key reacts only to
        // that key.
        return (keybind.MainKey != KeyCode.None && Input.GetKeyDown(keybind.MainKey)) || (keybind.AltKey != KeyCode.None && Input.GetKeyDown(keybind.AltKey));
    }

    public static bool GetButtonUp(string identifier)
    {
        if (!CanGetInput)
            return false;

        Keybind keybind = IdentifierToKeybind(identifier);

        if (keybind == null)
            return false;

        return (keybind.MainKey != KeyCode.None && Input.GetKeyUp(keybind.MainKey)) || (keybind.AltKey != KeyCode.None && Input.GetKeyUp(keybind.AltKey));
    }

    public static bool GetButton(string identifier)
    {
        if (!CanGetInput)
            return false;

        Keybind keybind = IdentifierToKeybind(identifier);

        if (keybind == null)
            return false;

        return (keybind.MainKey != KeyCode.None && Input.GetKey(keybind.MainKey)) || (keybind.AltKey != KeyCode.None && Input.GetKey(keybind.AltKey));
    }

    public static float GetAxis(string identifier)
    {
        if (!CanGetInput)
            return 0;

        Keybind keybind = IdentifierToKeybind(identifier);

        if (keybind == null)
            return 0;

        // The main key gives 1 and the alternate key -1; with both held the main key is checked
        // first, so the result is 1.
        if (keybind.MainKey != KeyCode.None && Input.GetKey(keybind.MainKey))
            return 1;
        if (keybind.AltKey != KeyCode.None && Input.GetKey(keybind.AltKey))
            return -1;
        return 0;

    }

    private static Keybind IdentifierToKeybind(string identifier)
    {
        // An empty or null dictionary returns null without a warning; only a missing identifier in
        // a filled dictionary is logged.
        if (Keybinds == null || Keybinds.Count <= 0)
            return null;

        if (Keybinds.ContainsKey(identifier))
            return Keybinds[identifier];

        Debug.LogWarning("Can't find keybind with identifier [" + identifier + "]");
        return null;
    }
    #endregion
}
