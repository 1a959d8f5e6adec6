/*
 * Quit confirmation: Yes asks the parent StartMenuScreen to exit the application, and No just
 * closes the box.
 */
using UnityEngine;


public class ExitGameBox : MenuBox
{
    private StartMenuScreen menuScreen;

    private void Awake()
    {
        menuScreen = GetComponentInParent<StartMenuScreen>();
    }

    public void Button_ExitYes()
    {
        menuScreen.ExitApplication();
    }

    public void Button_ExitNo()
    {
        this.Close();
    }
}
