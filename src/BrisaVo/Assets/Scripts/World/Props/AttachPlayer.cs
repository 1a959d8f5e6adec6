/*
 * Attaches one network player at a time to this object. StartCarryingPlayer parents the player to
 * firstPersonParent and disables their controller, and for the local player it also locks mouse
 * look, camera bob and item use. StopCarryingPlayer reverses these steps and can move the player
 * to a drop point. While a player is attached, Update reparents them each frame to the
 * first-person or third-person anchor depending on whether their model is shown, keeps the
 * optional animator bool and full-body animation in step with that, and releases them on death.
 * Release also runs from the death event and when this object is destroyed.
 */
using Steamworks;
using UnityEngine;
using System;

public class AttachPlayer : MonoBehaviour
{
    /// <summary>
    /// OnStartCarryPlayer fires after attaching is complete. OnStopCarryPlayer fires before release
    /// undoes anything, so its handlers still see the player attached.
    /// </summary>
    public Action<Network_Player> OnStartCarryPlayer;
    public Action<Network_Player> OnStopCarryPlayer;

    public Transform firstPersonParent;
    public Transform thirdPersonParent;
    public Transform stopCarryPlayerTransform;
    public Vector3 stopCarryPlayerOffset;

    /// <summary>
    /// When empty, no animator bool is driven. Otherwise the bool is set true on attach, false on
    /// release, and matched to model visibility each frame.
    /// </summary>
    public string animationBoolParameter = string.Empty;
    /// <summary>
    /// When true, Update re-parents the player and zeroes their local position and rotation every
    /// frame.
    /// </summary>
    public bool autoUpdatePositionToParents = true;

    public PlayerFullBodyAnimation fullBodyAnimation;

    public bool disablePlayerCollider;
    public bool hideItemInHand;

    public bool disableMouseLook = true;
    public bool disableCameraBob = true;

    [HideInInspector]
    public Network_Player carriedPlayer;

    public bool HasPlayerAttached { get { return carriedPlayer != null; } }

    public void OnDestroy()
    {
        if(carriedPlayer != null)
        {
            if (!string.IsNullOrEmpty(animationBoolParameter))
                carriedPlayer.Animator.anim.SetBool(animationBoolParameter, false);
            if(fullBodyAnimation != PlayerFullBodyAnimation.None_0)
                carriedPlayer.Animator.SetAnimation(PlayerFullBodyAnimation.None_0);
        }

        // Release here runs without repositioning, so the player is unparented wherever they
        // stand.
        StopCarryingPlayer(false);
    }
    public void Update()
    {
        if (!HasPlayerAttached)
            return;          

        // A dead player is released and moved to the drop point. The death handler does the same,
        // and the HasPlayerAttached check makes a second release call do nothing.
        if(carriedPlayer.PlayerScript.IsDead)
        {
            StopCarryingPlayer(true);
            return;
        }

        if (autoUpdatePositionToParents)
        {
            // The first-person anchor is the default. Remote players, and the local player in
            // third-person view, use the third-person anchor when one is set.
            Transform parentTransform = firstPersonParent;           
            if(!carriedPlayer.IsLocalPlayer || carriedPlayer.currentModel.thirdPersonSettings.ThirdPersonModel)
            {
                if (thirdPersonParent != null)
                    parentTransform = thirdPersonParent;
            }           

            carriedPlayer.transform.SetParentSafe(parentTransform);
            // Position and rotation are zeroed only when the player actually ended up with a
            // parent.
            if(carriedPlayer.transform.parent != null)
            {
                carriedPlayer.transform.localPosition = Vector3.zero;
                carriedPlayer.transform.localEulerAngles = Vector3.zero;
                // The player's pivot is straightened only under the third-person anchor.
                if(parentTransform == thirdPersonParent)
                {
                    carriedPlayer.playerPivot.localEulerAngles = Vector3.zero;
                }
            }
        }

        // The model counts as shown for every remote player and for the local player in
        // third-person view. The animator bool is written only when it differs, and the full-body
        // animation falls back to None_0 while the model is hidden.
        bool showModel = !carriedPlayer.IsLocalPlayer || carriedPlayer.currentModel.thirdPersonSettings.ThirdPersonModel;         
        if (!string.IsNullOrEmpty(animationBoolParameter) && carriedPlayer.Animator.anim.GetBool(animationBoolParameter) != showModel)
            carriedPlayer.Animator.anim.SetBool(animationBoolParameter, showModel);
        if (fullBodyAnimation != PlayerFullBodyAnimation.None_0)
            carriedPlayer.Animator.SetAnimation(showModel ? fullBodyAnimation : PlayerFullBodyAnimation.None_0);
    }

    public bool StartCarryingPlayer(Network_Player playerToAttach, bool manipulatePosition = true)
    {
        // Returns false without any changes if a player is already attached, so the first player
        // stays until released.
        if (carriedPlayer != null)
            return false;

        // The player is released as soon as their stats report death. Release removes this same
        // handler, so attach and release must stay paired or subscriptions would pile up.
        playerToAttach.Stats.OnDeath += HandleAttachedPlayerDeath;
        carriedPlayer = playerToAttach;

        if(!string.IsNullOrEmpty(animationBoolParameter))
            carriedPlayer.Animator.anim.SetBool(animationBoolParameter, true);
        if (fullBodyAnimation != PlayerFullBodyAnimation.None_0)
            carriedPlayer.Animator.SetAnimation(fullBodyAnimation);

        // Input, camera and item changes apply only to the local player, while the controller
        // changes below apply on every peer.
        if (playerToAttach.IsLocalPlayer)
        {
            playerToAttach.PlayerNetworkManager.IsAttached = true;
            playerToAttach.PersonController.SwitchControllerType(ControllerType.Ground);

            if (disableMouseLook)
                playerToAttach.PlayerScript.SetMouseLookScripts(false);

            if (disableCameraBob)
            {
                playerToAttach.cameraBobAnimator.SetBool("InWater", false);
                playerToAttach.cameraBobAnimator.SetFloat("Speed", 0);
            }

            if (hideItemInHand)
                playerToAttach.PlayerItemManager.SelectUsable(null);

            // This static busy flag is recomputed with ShouldItBeBusy on release rather than
            // simply cleared.
            PlayerItemManager.IsBusy = true;
        }        

        playerToAttach.PersonController.enabled = false;
        playerToAttach.PersonController.IsMovementFree = false;
        playerToAttach.PersonController.waterFloatDravelin.setToSurface = false;
        if (disablePlayerCollider)
            playerToAttach.PersonController.controller.enabled = false;

        // Attaching always parents to the first-person anchor, and Update switches to the
        // third-person anchor afterwards if needed. With manipulatePosition false the player keeps
        // their offset from the anchor, but rotation is zeroed either way.
        playerToAttach.transform.SetParent(firstPersonParent);
        if(manipulatePosition)
            playerToAttach.transform.localPosition = Vector3.zero;
        playerToAttach.transform.localEulerAngles = Vector3.zero;
        playerToAttach.playerPivot.localEulerAngles = Vector3.zero;

        OnStartCarryPlayer?.Invoke(playerToAttach);
        return true;
    }
    public void StopCarryingPlayer(bool manipulatePosition)
    {
        if (!HasPlayerAttached)
            return;

        OnStopCarryPlayer?.Invoke(carriedPlayer);

        carriedPlayer.Stats.OnDeath -= HandleAttachedPlayerDeath;

        if (!string.IsNullOrEmpty(animationBoolParameter))
            carriedPlayer.Animator.anim.SetBool(animationBoolParameter, false);

        if (fullBodyAnimation != PlayerFullBodyAnimation.None_0)
            carriedPlayer.Animator.SetAnimation(PlayerFullBodyAnimation.None_0);

        carriedPlayer.transform.SetParent(null);
        // A drop transform takes priority over the offset. With no transform and a zero offset,
        // the player stays where they were released. For example, an offset of (0,1,2) places them
        // at this object's position plus (0,1,2).
        if (manipulatePosition)
        {
            if (stopCarryPlayerTransform != null)
                carriedPlayer.transform.position = stopCarryPlayerTransform.position;
            else if (stopCarryPlayerOffset != Vector3.zero)
                carriedPlayer.transform.position = transform.position + stopCarryPlayerOffset;
        }
        carriedPlayer.transform.eulerAngles = Vector3.zero;
        // The network position is set from the final world position after the rotation reset.
        carriedPlayer.PersonController.SetNetworkPosition(carriedPlayer.transform.position);
        carriedPlayer.PersonController.IsMovementFree = true;
        carriedPlayer.PersonController.enabled = true;
        if (disablePlayerCollider)
            carriedPlayer.PersonController.controller.enabled = true;

        if (carriedPlayer.IsLocalPlayer)
        {
            carriedPlayer.PlayerNetworkManager.IsAttached = false;
            // The busy flag is recomputed from other conditions instead of being set to false.
            PlayerItemManager.IsBusy = PlayerItemManager.ShouldItBeBusy();

            if (disableMouseLook)
                carriedPlayer.PlayerScript.SetMouseLookScripts(true);
            if (hideItemInHand)
                carriedPlayer.Inventory.hotbar.ReselectCurrentSlot();

            carriedPlayer.PersonController.DeattachFromLadders();          
        }

        // carriedPlayer is cleared last because every step above reads it.
        carriedPlayer = null;
    }

    private void HandleAttachedPlayerDeath()
    {
        if(HasPlayerAttached)
        {
            StopCarryingPlayer(true);
        }
    }
}
