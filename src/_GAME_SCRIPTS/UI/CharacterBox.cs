/*
 * Character customization dialog. Open loads the saved settings into the name field and the model
 * tab. Selections change only local state until Close writes both values back and saves through
 * Settings. Close depends on Open having run, because currentSettings is loaded only there.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterBox : MenuBox
{
    [SerializeField] private InputField nameInputfield;
    [SerializeField] private TabGroup tabGroup;
    private Settings settings;
    private RGD_Settings currentSettings;
    private int modelIndex;
    private string newName;

    void Start()
    {
        settings = ComponentManager<Settings>.Value;
    }

    public override void Open()
    {
        base.Open();

        if (settings == null)
        {
            settings = ComponentManager<Settings>.Value;
        }

        currentSettings = settings.Load();
        nameInputfield.text = currentSettings.character.Name;
        modelIndex = currentSettings.character.ModelIndex;

        // The tab index is taken to be the model index, so tab order must match model order.
        tabGroup.SelectTab(modelIndex);
    }

    public override void Close()
    {
        // < Name Stuff >
        currentSettings.character.Name = nameInputfield.text;

        currentSettings.character.ModelIndex = modelIndex;

        if (settings == null)
        {
            settings = ComponentManager<Settings>.Value;
        }

        settings.Save(currentSettings);

        base.Close();
    }

    public void SelectCharacter(int index)
    {
        modelIndex = index;
    }

    public void OnInputNameChanged()
    {
        // Edits on the frame Escape is pressed are not recorded, so OnInputNameComplete restores
        // the last name typed before Escape.
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            newName = nameInputfield.text;
        }
    }

    public void OnInputNameComplete()
    {
        nameInputfield.text = newName;
    }
}
