/*
 * Fills a Dropdown's options with translations of the configured terms. It rebuilds them when the
 * localization system raises its localize event and when the component is enabled. Both triggers
 * go through OnLocalize, which skips the work while the object is inactive or before a language is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

[RequireComponent(typeof(Dropdown))]
public class LocalizeDropdownDravelin : MonoBehaviour
{
    public string[] terms;

    private Dropdown dropdown;


    public void Start()
    {
        // Subscribing here and removing the handler in OnDestroy stops the static event from
        // calling into a destroyed component.
        LocalizationManager.OnLocalizeEvent += new LocalizationManager.OnLocalizeCallback(this.OnLocalize);
        this.OnLocalize();
    }
    public void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= new LocalizationManager.OnLocalizeCallback(this.OnLocalize);
    }
    private void OnEnable()
    {
        this.OnLocalize();
    }
    public void OnLocalize()
    {
        if (!base.enabled || this.gameObject == null || !this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
        {
            return;
        }
        this.UpdateLocalization();
    }
    public void UpdateLocalization()
    {
        if (dropdown == null)
        {
            dropdown = GetComponent<Dropdown>();
        }

        // Clearing first makes each call replace the options rather than append to them. Option
        // order follows terms, so a dropdown index maps to the same index in terms.
        dropdown.options.Clear();
        for (int i = 0; i < terms.Length; i++)
        {
            string translation = LocalizationManager.GetTranslation(terms[i], true, 0, true, false, null, null);
            dropdown.options.Add(new Dropdown.OptionData(translation));
        }

        // Updates the caption to the translated text of the currently selected index.
        dropdown.RefreshShownValue();

    }
}
