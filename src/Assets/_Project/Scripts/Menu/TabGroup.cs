using UnityEngine;

public class TabGroup : MonoBehaviour
{
    [SerializeField] private int defaultTabIndex;

    private TabButton[] tabButtons;
    private TabButton selectedTabButton;

    public TabButton SelectedTabButton => selectedTabButton;

    private void Awake()
    {
        if (selectedTabButton == null)
        {
            SelectTab(defaultTabIndex);
        }
    }

    public void SelectTab(int index)
    {
        if (tabButtons == null)
        {
            tabButtons = GetComponentsInChildren<TabButton>(true);
            foreach (TabButton tabButton in tabButtons)
            {
                tabButton.TabGroup = this;
            }
        }

        SelectTab(tabButtons[Mathf.Clamp(index, 0, tabButtons.Length - 1)]);
    }

    public void SelectTab(TabButton tabButton)
    {
        selectedTabButton = tabButton;

        foreach (TabButton button in tabButtons)
        {
            if (button == tabButton)
            {
                button.OnSelected();
            }
            else
            {
                button.OnDeselected();
            }
        }
    }
}
