using System;
using EZCameraShake;
using UnityEngine;

/// <summary>
/// Local-only third-person camera. It orbits a pivot above the player, swaps animator and meshes
/// between the arm and full-body models, and changes use distance.
/// </summary>
public class ThirdPerson : MonoBehaviour
{
    //Settings
    public float lerpCameraMovementSpeed = 1f;
    public float lerpCameraMovementBackSpeed = 1f;

    public float lerpCameraRotationSpeed = 1f;
    public float pivotYOffset = 0.5f;
    public float crouchHeightOffset = 0.5f;

    public float zoomSpeed = 1f;
    public float zoomLerpSpeed = 3f;

    public Action<bool> OnThirdpersonModelChange;
    public Action<bool> OnThirdpersonStateChange;

    public Interval_Float rotationInterval;
    public Interval_Float zoomInterval;

    public Vector3 localCameraOffset;

    //References
    private AnimatorStorage storage;
    private Network_Player playerNetwork;
    private CharacterModelModifications currentModel;
    private CanvasHelper canvas;

    //Internal variables
    private Transform cameraTransform;

    private Transform cameraRotateTransform;

    private Vector3 localCameraRotation;
    private bool thirdPersonState;
    private bool thirdPersonModel;
    private float zoom, targetZoom;

    //Getters and Setters
    public bool ThirdPersonState { get => thirdPersonState; set => SetThirdPersonState(value, false); }
    public bool ThirdPersonModel { get => thirdPersonModel; set => SetThirdPersonModel(value, false); }

    private void Start()
    {
        //Get character
        playerNetwork = GetComponentInParent<Network_Player>();

        //Only the local player sets up the camera
        if (playerNetwork.IsLocalPlayer)
        {
            // Remote players never get cameraTransform, currentModel or the rotator, so only a
            // local player may reach the setters. Non-forced calls stop at CanGoIntoThirdperson
            // for remote players.
            cameraTransform = playerNetwork.Camera.transform;

            currentModel = playerNetwork.currentModel;

            canvas = ComponentManager<CanvasHelper>.Value;

            // Helper transform used only to work out the orbit position each frame.
            cameraRotateTransform = new GameObject("ThirdPersonCameraRotator").transform;
            cameraRotateTransform.SetParentSafe(transform);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (playerNetwork.IsLocalPlayer)
        {
            HandleThirdPerson();
        }
    }

    /// <summary>
    /// Skips CanGoIntoThirdperson, so it also works while dead, carrying, sleeping checks aside, or
    /// in a menu.
    /// </summary>
    public void ForceThirdPersonState(bool thirdPersonState)
    {
        SetThirdPersonState(thirdPersonState, true);
    }

    //-----
    // Main
    //-----

    private bool CanGoIntoThirdperson()
    {
        if (playerNetwork == null || !playerNetwork.IsLocalPlayer)
        {
            return false;
        }

        //In a menu we shouldnt be able to switch to thirdperson
        if (CanvasHelper.ActiveMenu != MenuType.None)
        {
            return false;
        }

        if (playerNetwork.PlayerScript.IsDead)
        {
            return false;
        }

        // Carrying and being carried both block switching, so a non-forced switch back to first
        // person is refused while either flag is set.
        if ((playerNetwork.RessurectComponent.IsCarrying || playerNetwork.RessurectComponent.BeingCarried))
        {
            return false;
        }

        //Notebook
        if (playerNetwork.NoteBookUI != null && playerNetwork.NoteBookUI.isDisplayed)
        {
            return false;
        }

        return true;
    }


    private void SetThirdPersonModel(bool thirdPersonModel, bool force)
    {
        if(!force && !CanGoIntoThirdperson())
        {
            return;
        }

        //Return if we are already there
        if (this.thirdPersonModel == thirdPersonModel)
        {
            return;
        }

        // Parameters are saved before the controller swap and Rebind and loaded after them, since
        // both reset the animator.
        this.thirdPersonModel = thirdPersonModel;

        //Save animator params
        playerNetwork.Animator.anim.SaveAnimatorParameters(ref storage);


        //Apply the right animator
        if (thirdPersonModel)
        {
            playerNetwork.Animator.anim.runtimeAnimatorController = currentModel.thirdPersonController;
        }
        else
        {
            playerNetwork.Animator.anim.runtimeAnimatorController = currentModel.firstPersonController;
        }

        //Set model state
        currentModel.SetFullBodyMeshState(thirdPersonModel);
        // Full body and arms are always opposite: third person shows the body, first person only
        // the arms.
        currentModel.SetArmMeshState(!thirdPersonModel);

        //Reset animation state
        playerNetwork.Animator.anim.Rebind();

        //Change camera
        playerNetwork.cameraBobAnimator.enabled = !thirdPersonModel;
        // Camera bob and shake are first-person effects and stay off while the full-body model is
        // shown.
        cameraTransform.GetComponent<CameraShaker>().enabled = !thirdPersonModel;

        //Reset transforms
        playerNetwork.playerPivot.localEulerAngles = Vector3.zero;

        //Load animator params
        playerNetwork.Animator.anim.LoadAnimatorParameters(storage);

        //Set notification event
        OnThirdpersonModelChange?.Invoke(thirdPersonModel);
    }

    /// <summary>
    /// thirdPersonState is set even when the model already matches. The model follows with the same
    /// force flag, so a call that passes the check here passes it there too.
    /// </summary>
    private void SetThirdPersonState(bool thirdPersonState, bool force)
    {
        if (!force && !CanGoIntoThirdperson())
        {
            return;
        }

        //Always set thirdpersonstate
        this.thirdPersonState = thirdPersonState;

        //Set model after this as we dont want to go into thirdperson model when we go into thirdperson normally
        SetThirdPersonModel(thirdPersonState, force);

        //Change camera behaviour
        if (thirdPersonState)
        {
            // In third person the camera hangs off the player root, and the rotator is detached so
            // its world position can be set freely each frame.
            cameraTransform.SetParent(playerNetwork.transform);
            cameraRotateTransform.SetParent(null);

            //Set zoom values
            targetZoom = zoom = 1f;
        }
        else
        {
            // Back in first person the camera sits at zero offset and rotation on the holder. The
            // stored orbit is cleared so the next third-person entry starts from the unrotated
            // offset.
            cameraTransform.SetParent(currentModel.cameraHolder);
            cameraTransform.localPosition = playerNetwork.Camera.transform.localEulerAngles = Vector3.zero;
            localCameraRotation = Vector3.zero;

            cameraRotateTransform.SetParent(currentModel.cameraHolder);
        }

        //Handle mouse
        if (!playerNetwork.BedComponent.Sleeping)
        {
            // While sleeping, mouse look is left as it is.
            playerNetwork.PlayerScript.SetMouseLookScripts(!thirdPersonState);
        }

        //Set use distance
        Player.UseDistance = thirdPersonState ? Player.UseDistanceThirdperson : Player.UseDistanceDefault;

        //Send notification event
        OnThirdpersonStateChange?.Invoke(thirdPersonState);
    }

    private void HandleThirdPerson()
    {
        if (ThirdPersonState)
        {
            // Any strafe or walk input counts as walking.
            bool isWalking = new Vector3(MyInput.GetAxis("Strafe"), 0, MyInput.GetAxis("Walk")) != Vector3.zero;

            if (CanvasHelper.ActiveMenu == MenuType.None && !MyInput.GetButton("Rotate"))
            {
                //Check input for third person camera rotation and modification of said rotation
                localCameraRotation += new Vector3(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0f);
                // Holding Rotate freezes the orbit. Pitch is clamped to rotationInterval, while
                // yaw accumulates without bound.
                localCameraRotation.x = Mathf.Clamp(localCameraRotation.x, rotationInterval.minValue, rotationInterval.maxValue);
            }

            //If we are walking, reset rotation to always be behind character
            if (isWalking && !playerNetwork.BedComponent.Sleeping && !playerNetwork.PlayerNetworkManager.IsAttached)
            {
                // While walking, the body turns to the camera yaw so it moves away from the
                // camera, and zoom snaps back to 1.
                playerNetwork.playerPivot.localEulerAngles = new Vector3(0f, localCameraRotation.y, 0f);

                //Reset zoom
                targetZoom = zoom = 1f;
            }

            //Check for alt key be held down to change zoom
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                // Scroll is inverted: one notch up with zoomSpeed 1 lowers targetZoom by 1.
                targetZoom = Mathf.Clamp(targetZoom + Input.mouseScrollDelta.y * -1f * zoomSpeed, zoomInterval.minValue, zoomInterval.maxValue);
            }

            //Smooth zoom
            zoom = Mathf.Lerp(zoom, targetZoom, Time.deltaTime * zoomLerpSpeed);

            // With the defaults of 0.5 each, the pivot is 0.5 above the player when standing and
            // at its origin when crouching.
            Vector3 pivotTarget = playerNetwork.transform.position + playerNetwork.transform.up * pivotYOffset;

            if (playerNetwork.PersonController.crouching)
            {
                pivotTarget -= playerNetwork.transform.up * crouchHeightOffset;
            }

            // Only the forward part of localCameraOffset is scaled by zoom.
            Vector3 cameraTarget = pivotTarget +
                playerNetwork.transform.right * localCameraOffset.x +
                playerNetwork.transform.up * localCameraOffset.y +
                playerNetwork.transform.forward * (localCameraOffset.z * zoom);

            //Rotate the camera target around the pivot by the current camera rotation
            cameraRotateTransform.position = cameraTarget;
            // Yaw turns around world up, then pitch around the camera's current right axis. The
            // camera then lerps toward that point rather than jumping.
            cameraRotateTransform.RotateAround(pivotTarget, Vector3.up, localCameraRotation.y);
            cameraRotateTransform.RotateAround(pivotTarget, cameraTransform.right, localCameraRotation.x);

            cameraTransform.position =
                Vector3.Lerp(
                    cameraTransform.position,
                    cameraRotateTransform.position,
                    Time.deltaTime * lerpCameraMovementSpeed);


            //Look directly at the pivot while walking, otherwise rotate smoothly towards it
            if (isWalking)
            {
                // Snapping while walking keeps the pivot centred; otherwise rotation eases toward
                // it. Mouse look is then switched off every frame while in third person.
                cameraTransform.LookAt(pivotTarget);
            }
            else
            {
                Quaternion targetRotation = Quaternion.LookRotation(pivotTarget - cameraTransform.position);
                cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, targetRotation, Time.deltaTime * lerpCameraRotationSpeed);
            }


            //Always disable mouse cursor on thirdperson
            playerNetwork.PlayerScript.SetMouseLookScripts(false);
        }
    }

    private void SetSpecificAnimationParameters()
    {
        if (playerNetwork.PlayerNetworkManager.IsAttached)
        {
            playerNetwork.Animator.SetAnimation((PlayerFullBodyAnimation)(ThirdPersonModel ? 1 : 0));
        }
    }
}
