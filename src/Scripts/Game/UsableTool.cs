using System;
using UnityEngine;

public class UsableTool : MonoBehaviour
{
    [SerializeField]
    private string useButton = "LMB";

    public event Action OnReleaseUseButton;

    protected Network_Player playerNetwork;
    protected PlayerAnimator playerAnimator;
    protected bool isHoldingUseButton;

    private void Awake()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    protected virtual void Start()
    {
        playerAnimator = playerNetwork.Animator;
    }

    protected virtual void OnDestroy()
    {
    }

    private void OnEnable()
    {
        OnToolSelect();
    }

    private void OnDisable()
    {
        OnToolDeSelect();
    }

    protected virtual bool Update()
    {
        if (!playerNetwork.IsLocalPlayer || CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy)
        {
            ReleaseUseButton();
            return false;
        }

        bool holding = MyInput.GetButton(useButton);
        if (holding && !isHoldingUseButton)
        {
            isHoldingUseButton = true;
            playerAnimator.anim.SetBool("ItemHit", true);
            OnToolUse();
        }
        else if (!holding)
        {
            ReleaseUseButton();
        }
        return true;
    }

    protected virtual void OnToolUse()
    {
    }

    protected virtual void OnToolSelect()
    {
    }

    protected virtual void OnToolDeSelect()
    {
        ReleaseUseButton();
    }

    private void ReleaseUseButton()
    {
        if (isHoldingUseButton)
        {
            isHoldingUseButton = false;
            playerAnimator.anim.SetBool("ItemHit", false);
            OnReleaseUseButton?.Invoke();
        }
    }
}
