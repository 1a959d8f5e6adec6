/*
 * Runs a gate of up to two windows over a shared background. One is an NDA window whose accept
 * button unlocks only when scrolled to the end. The other is an optional key window that validates
 * the typed key every frame. Accepting the NDA either shows the key window or dismisses
 * everything, depending on useSteamKeyValidityWindow. An accepted key goes into
 * SteamKeyJumper.STEAMKEY and into PlayerPrefs under "BetaKeyInput", and Start prefills it on the
 * next launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClosedBetaWindow : MonoBehaviour 
{
    public bool useSteamKeyValidityWindow = false; // set to true when you want a valid steam key window
    public SteamKeyValidity steamKeyValidity;
    public InputField inputField_SteamKey;
    public Button button_acceptSteam;
    public Button button_acceptNDA;
    public Scrollbar ndaScrollbar;
    public Text errorText;
    public GameObject window_NDA;
    public GameObject window_steamKey;
    public GameObject window_background;

    void Start () 
    {
        // steam key input
        SteamKeyJumper.STEAMKEY = inputField_SteamKey.text = PlayerPrefs.GetString("BetaKeyInput", "");
    }

	void Update () 
    {
        // first window scroller
        if (window_background.activeInHierarchy)
        {
            // This runs every frame while the background is shown, even when only the NDA window
            // is visible.
            SteamKeyResult result = steamKeyValidity.CheckKey(inputField_SteamKey.text);
            // An empty field clears the error text instead of reporting the result, but the button
            // state below still follows the result.
            if (inputField_SteamKey.text.Length > 0)
            {
                switch (result)
                {
                    case SteamKeyResult.NoMatch:
                        errorText.text = "No matching key found";
                        break;
                    case SteamKeyResult.NoKeysAvailable:
                        errorText.text = "No keys available";
                        break;
                    case SteamKeyResult.WrongFormat:
                        errorText.text = "Wrong format, use: XXXXX-XXXXX-XXXXX";
                        break;
                    case SteamKeyResult.Error:
                        errorText.text = "Unknown error";
                        break;
                    default:
                        errorText.text = "";
                        break;
                }
            }
            else
            {
                errorText.text = "";
            }
            // Only a Valid result makes the accept button clickable.
            button_acceptSteam.interactable = result == SteamKeyResult.Valid;
        }
        
        // second window scroller
        if (window_NDA.activeInHierarchy)
        {
            // The button unlocks once the scrollbar value is within 0.01 of zero, which is one end
            // of its 0 to 1 range.
            button_acceptNDA.interactable = ndaScrollbar.value <= 0.01f;
        }
	}

    public void Button_AcceptSteamKey()
    {
        SteamKeyJumper.STEAMKEY = inputField_SteamKey.text;
        PlayerPrefs.SetString("BetaKeyInput", SteamKeyJumper.STEAMKEY);
        window_NDA.gameObject.SetActive(false);
        window_steamKey.gameObject.SetActive(false);
        window_background.gameObject.SetActive(false);
    }

    /// <summary>
    /// When the key window follows, the background stays up until Button_AcceptSteamKey hides it.
    /// </summary>
    public void Button_AcceptND()
    {
        window_NDA.gameObject.SetActive(false);
        if (useSteamKeyValidityWindow)
        {
            window_steamKey.gameObject.SetActive(true);
        }
        else
        {
            window_background.gameObject.SetActive(false);
        }
    }
}
