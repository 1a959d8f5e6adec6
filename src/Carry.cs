/*
 * Lets a local player pick up and drop an object by looking at it and pressing Interact. OnIsRayed
 * shows the carry prompt and raises OnStartCarry. Carry_Item subscribes to both events and calls
 * StartCarrying or StopCarrying once the change has been networked. StartCarrying binds the
 * player, marks the local player busy and disables the colliders, and StopCarrying undoes this.
 * While the local player carries the object, Update shows the drop prompt, runs the
 * HandleBeingCarried hook and raises OnStopCarry on death or on Interact. A 0.2 second cooldown
 * pauses both paths after each change.
 */
using Steamworks;
using System;
using UnityEngine;

public class Carry : MonoBehaviour, IRaycastable {

    public Action<Network_Player> OnStartCarry;
    public Action<Network_Player> OnStopCarry;

    [SerializeField]
    private Collider[] colliders;

    [SerializeField]
    private PlayerAnimation carryAnimation;

    /// <summary>
    /// When false, the drop input and the drop prompt are suppressed while the carrier's pickup
    /// script reports hovering over a pickup.
    /// </summary>
    public bool enableDropIfRaycastingOther = true;

    private DisplayTextManager textManager;
    /// <summary>
    /// Seconds left before carry or drop input is read again. It is set to 0.2 on every start and
    /// stop.
    /// </summary>
    private float cooldownTimer;
    private bool allowCarry = true;

    public bool AllowCarry
    {
        get => allowCarry;
        set => allowCarry = value;
    }

    public bool IsBeingCarried => CarryingPlayer != null;

    public Network_Player CarryingPlayer { get; set; }

    private void Start()
    {
        CanvasHelper canvas = ComponentManager<CanvasHelper>.Value;
        if (canvas != null)
        {
            textManager = canvas.displayTextManager;
        }
    }

    private void Update()
    {
        // While the cooldown runs, nothing else happens this frame, so the Interact press that
        // began a carry cannot also drop it.
        if (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;
            return;
        }

        // Only the carrying client reads drop input. Other clients see the carry only through
        // StartCarrying.
        if (CarryingPlayer != null && CarryingPlayer.IsLocalPlayer)
        {
            ShowStopCarryText();
            HandleBeingCarried();

            // A dead carrier drops the object through the same event as a manual drop.
            if (CarryingPlayer.PlayerScript.IsDead)
            {
                OnStopCarry?.Invoke(CarryingPlayer);
                textManager.HideDisplayTexts();
                return;
            }

            // Without subscribers there is nothing to pass a drop request to, so the input is
            // ignored.
            if (OnStopCarry != null)
            {
                HandleCarryInput();
            }
        }
    }

    public void OnIsRayed()
    {
        if (textManager == null || !AllowCarry)
        {
            return;
        }

        // Any of these blocks a new carry: a running cooldown, an existing carrier, an open menu,
        // being out of use range, or a busy local player. StartCarrying sets the busy flag, so one
        // player cannot start carrying a second object.
        if (cooldownTimer > 0 || CarryingPlayer != null || CanvasHelper.ActiveMenu != MenuType.None || !Helper.LocalPlayerIsWithinDistance(transform.position, Player.UseDistance) || PlayerItemManager.IsBusy)
        {
            textManager.HideDisplayTexts();
            return;
        }

        ShowCarryText();

        if (OnStartCarry != null && MyInput.GetButtonDown("Interact"))
        {
            OnStartCarry.Invoke(ComponentManager<Network_Player>.Value);
            // The cooldown starts here too, before any network round trip reaches StartCarrying.
            cooldownTimer = 0.2f;
        }
    }

    public void OnRayEnter() { }

    public void OnRayExit()
    {
        if (textManager != null)
        {
            textManager.HideDisplayTexts();
        }
    }

    /// <summary>
    /// Per-frame hook for subclasses. It is called before the death check while the local player
    /// carries this object.
    /// </summary>
    protected virtual void HandleBeingCarried()
    {
    }

    protected virtual void HandleCarryInput()
    {
        if (MyInput.GetButtonDown("Interact"))
        {
            if (!enableDropIfRaycastingOther && CarryingPlayer != null)
            {
                if (CarryingPlayer.PickupScript.GetIsHoveringOverPickup())
                {
                    return;
                }
            }

            OnStopCarry.Invoke(CarryingPlayer);
            textManager.HideDisplayTexts();
        }
    }

    /// <summary>
    /// Applies a carry for the given player on every client and ignores a null player. It sets the
    /// carrier links on both sides, hides the held item, plays the carry animation unless it is
    /// None, and turns off the colliders.
    /// </summary>
    public void StartCarrying(Network_Player player)
    {
        if (player == null)
        {
            return;
        }

        cooldownTimer = 0.2f;
        CarryingPlayer = player;
        player.PlayerItemManager.HideItemInHand();
        player.CarryingComponent.CarriedObject = this;
        if (player.IsLocalPlayer)
        {
            PlayerItemManager.IsBusy = true;
        }
        if (carryAnimation != PlayerAnimation.None)
        {
            player.Animator.SetAnimation(carryAnimation, false);
        }

        DisableCollider();
    }

    /// <summary>
    /// Reverses StartCarrying. Only the local carrier clears the busy flag and hides the prompt,
    /// and it reselects the hotbar slot only when a carry animation was set.
    /// </summary>
    public void StopCarrying(Network_Player player)
    {
        if (player == null)
        {
            return;
        }
        cooldownTimer = 0.2f;
        CarryingPlayer = null;
        player.CarryingComponent.CarriedObject = null;
        if (player.IsLocalPlayer)
        {
            PlayerItemManager.IsBusy = false;
            if (carryAnimation != PlayerAnimation.None)
            {
                player.Inventory.hotbar.ReselectCurrentSlot();
            }

            if (textManager != null)
            {
                textManager.HideDisplayTexts();
            }
        }

        EnableCollider();
    }

    /// <summary>
    /// Clears the carrier and re-enables the colliders. Unlike StopCarrying, it leaves the player's
    /// CarriedObject, the busy flag, the cooldown and the animation untouched.
    /// </summary>
    public void AbortCarry()
    {
        EnableCollider();
        CarryingPlayer = null;
    }

    public void EnableCollider()
    {
        if (colliders != null)
        {
            foreach (Collider collider in colliders)
            {
                collider.enabled = true;
            }
        }
    }

    public void DisableCollider()
    {
        if (colliders != null)
        {
            foreach (Collider collider in colliders)
            {
                collider.enabled = false;
            }
        }
    }

    private void ShowCarryText()
    {
        textManager.ShowText(Helper.GetTerm("Game/CarryAnimal", false), MyInput.Keybinds["Interact"].MainKey, 0, 1, false);
    }

    private void ShowStopCarryText()
    {
        // Matches the check in HandleCarryInput, so the drop prompt is hidden exactly when drop
        // input is ignored.
        if (!enableDropIfRaycastingOther && CarryingPlayer != null)
        {
            if (CarryingPlayer.PickupScript.GetIsHoveringOverPickup())
            {
                return;
            }
        }

        textManager.ShowText(Helper.GetTerm("Game/DropAnimal", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, false);
    }
}
