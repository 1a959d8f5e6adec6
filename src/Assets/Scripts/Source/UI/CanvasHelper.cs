using System;
using UnityEngine;
using UnityEngine.UI;

public class CanvasHelper : MonoBehaviour
{
    [Serializable]
    private class Menu
    {
        public MenuType menuType;
        public GameObject menuObject;
    }

    public static event Action<MenuType> MenuOpenEvent;
    public static event Action<MenuType> MenuCloseEvent;

    public static MenuType ActiveMenu { get; private set; }

    public DisplayTextManager displayTextManager;
    public FadePanel genericBlackFade;
    public GameObject binocularImage;

    [SerializeField] private Menu[] menus;
    [SerializeField] private GameObject radialWheel;
    [SerializeField] private Image aimImage;
    [SerializeField] private Sprite[] aimSprites;
    [SerializeField] private Image loadCircle;
    [SerializeField] private Animator loadCircleAnimator;
    [SerializeField] private Animator aimCircleAnimator;
    private int closeFrame = -1;

    public bool CanOpenMenu => ActiveMenu == MenuType.None;

    private void Awake()
    {
        ComponentManager<CanvasHelper>.Value = this;
        ActiveMenu = MenuType.None;
    }

    private void Update()
    {
        if (!MyInput.GetButtonDown("Inventory"))
        {
            return;
        }
        if (ActiveMenu == MenuType.Inventory)
        {
            CloseMenu(MenuType.Inventory);
        }
        else if (CanOpenMenu && closeFrame != Time.frameCount)
        {
            OpenMenuCloseOther(MenuType.Inventory);
        }
    }

    #region Menus

    public bool OpenMenuCloseOther(MenuType menuType, bool openRadialWheel = false)
    {
        if (ActiveMenu == menuType)
        {
            return false;
        }
        if (ActiveMenu != MenuType.None)
        {
            CloseMenu(ActiveMenu);
        }
        ActiveMenu = menuType;
        GetMenuObject(menuType).SetActiveSafe(true);
        radialWheel.SetActiveSafe(openRadialWheel);
        Helper.SetCursorVisibleAndLockState(true, CursorLockMode.None);
        MenuOpenEvent?.Invoke(menuType);
        return true;
    }

    public void CloseMenu(MenuType menuType)
    {
        if (ActiveMenu != menuType)
        {
            return;
        }
        ActiveMenu = MenuType.None;
        closeFrame = Time.frameCount;
        GetMenuObject(menuType).SetActiveSafe(false);
        radialWheel.SetActiveSafe(false);
        Helper.SetCursorVisibleAndLockState(false, CursorLockMode.Locked);
        MenuCloseEvent?.Invoke(menuType);
    }

    private GameObject GetMenuObject(MenuType menuType)
    {
        foreach (Menu menu in menus)
        {
            if (menu.menuType == menuType)
            {
                return menu.menuObject;
            }
        }
        return null;
    }

    #endregion

    #region Aim & load circle

    public void SetAimSprite(AimSprite aimSprite)
    {
        aimImage.sprite = aimSprites[(int)aimSprite];
    }

    public void SetLoadCircle(float normalizedValue)
    {
        loadCircle.fillAmount = normalizedValue;
        loadCircle.gameObject.SetActiveSafe(true);
    }

    public void SetLoadCircle(bool visible)
    {
        loadCircle.fillAmount = 0f;
        loadCircle.gameObject.SetActiveSafe(visible);
    }

    public void SetLoadCircleAnimationPulse()
    {
        loadCircleAnimator.SetBool("Pulse", true);
    }

    public void SetAimCircleAnimationPulse()
    {
        aimCircleAnimator.SetBool("Pulse", true);
    }

    public void ResetLoadAndAimCircleAnimationPulse()
    {
        loadCircleAnimator.SetBool("Pulse", false);
        aimCircleAnimator.SetBool("Pulse", false);
    }

    #endregion
}
