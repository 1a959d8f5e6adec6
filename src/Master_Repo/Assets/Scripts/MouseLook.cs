/*
 * Turns mouse movement into yaw and pitch on this transform. Each frame's axis input is added to
 * target angles, which may be clamped, and the applied angles either follow the targets directly
 * or ease toward them with a lerp. Sensitivity and inversion come from the Settings component
 * fetched in Start, with fallbacks when there is none. The public helpers resync the targets from
 * the current transform, zero everything, or copy state to another instance.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    /// <summary>
    /// MouseX drives yaw (Euler y), MouseY drives pitch (Euler x), and MouseXAndY drives both.
    /// </summary>
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public MouseLook.RotationAxes axes;

    /// <summary>
    /// A lerpSpeed of zero or less turns smoothing off, and the rotation then snaps to the target
    /// each frame.
    /// </summary>
    public bool Lerp => lerpSpeed > 0;

    public float minimumX = -360f;
    public float maximumX = 360f;
    public bool clampX;
    public float minimumY = -60f;
    public float maximumY = 60f;
    public bool clampY;
    public float lerpSpeed = 3;
    public bool isChild;
    /// <summary>
    /// This value is used while settings is null, which covers frames before Start and the case
    /// where no Settings is registered.
    /// </summary>
    public float fallbackSensitivity = 1f;
    private Settings settings;

    public float Sensitivity
    {
        get
        {
            if (settings != null)
            {
                return settings.controls.MouseSensitivity;
            }
            return fallbackSensitivity;
        }
    }

    public bool InvertMouseY
    {
        get 
        {
            if(settings != null)
            {
                return settings.controls.InvertMouseY;
            }
            return false;
        }
    }

    /// <summary>
    /// The target angles collect the raw input. The rot values are what actually gets applied, and
    /// they trail the targets while lerping.
    /// </summary>
    private float targetRotX;
    private float targetRotY;
    private float rotX;
    private float rotY;

    private void Start()
    {
        settings = ComponentManager<Settings>.Value;
    }

    private void Update()
    {
        // While any menu is open, input is ignored and the applied rotation stays frozen, even
        // when it is partway through easing.
        if(CanvasHelper.ActiveMenu != MenuType.None) { return; }

        if (axes == RotationAxes.MouseX)
        {
            targetRotX += Input.GetAxis("Mouse X") * Sensitivity;
            if (clampX)
            {
                targetRotX = Mathf.Clamp(targetRotX, minimumX, maximumX);
            }

            if (Lerp)
            {
                // At 60 fps and lerpSpeed 3 the factor is about 0.05, so each frame closes about
                // 5% of the remaining gap. Mathf.Lerp clamps a factor above 1, so a very long
                // frame snaps straight to the target.
                rotX = Mathf.Lerp(rotX, targetRotX, Time.deltaTime * lerpSpeed);
            }
            else
            {
                rotX = targetRotX;
            }

            if (isChild)
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, rotX, transform.localEulerAngles.z);
            }
            else
            {
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotX, transform.eulerAngles.z);
            }
        }
        else if (axes == RotationAxes.MouseY)
        {
            // Mouse-up gives a positive axis value, and a positive Euler x pitches downward, so
            // the default -1 makes moving up look up, and inverting flips that.
            targetRotY += Input.GetAxis("Mouse Y") * Sensitivity * (InvertMouseY ? 1 : -1);
            if (clampY)
            {
                targetRotY = Mathf.Clamp(targetRotY, minimumY, maximumY);
            }

            if (Lerp)
            {
                rotY = Mathf.Lerp(rotY, targetRotY, Time.deltaTime * lerpSpeed);
            }
            else
            {
                rotY = targetRotY;
            }

            if (isChild)
            {
                transform.localEulerAngles = new Vector3(rotY, transform.localEulerAngles.y, transform.localEulerAngles.z);
            }
            else
            {
                transform.eulerAngles = new Vector3(rotY, transform.eulerAngles.y, transform.eulerAngles.z);
            }
        }
        else if(axes == RotationAxes.MouseXAndY)
        {
            // Both axes are processed in the same frame with the same clamp and lerp rules, and
            // pitch and yaw are written together while z is kept.
            targetRotY += Input.GetAxis("Mouse Y") * Sensitivity * (InvertMouseY ? 1 : -1);
            if (clampY)
            {
                targetRotY = Mathf.Clamp(targetRotY, minimumY, maximumY);
            }

            if (Lerp)
            {
                rotY = Mathf.Lerp(rotY, targetRotY, Time.deltaTime * lerpSpeed);
            }
            else
            {
                rotY = targetRotY;
            }

            targetRotX += Input.GetAxis("Mouse X") * Sensitivity;

            if (clampX)
            {
                targetRotX = Mathf.Clamp(targetRotX, minimumX, maximumX);
            }


            if (Lerp)
            {
                rotX = Mathf.Lerp(rotX, targetRotX, Time.deltaTime * lerpSpeed);
            }
            else
            {
                rotX = targetRotX;
            }

            if (isChild)
            {
                transform.localEulerAngles = new Vector3(rotY, rotX, transform.localEulerAngles.z);
            }
            else
            {
                transform.eulerAngles = new Vector3(rotY, rotX, transform.eulerAngles.z);
            }
        }
    }

    public void SetTargetRotToCurrentRotation()
    {
        SetTargetRotXToCurrentRotation();
        SetTargetRotYToCurrentRotation();
    }

    public void SetTargetRotYToCurrentRotation()
    {
        if (isChild)
        {
            // Euler x reads back in 0..360, and DeltaAngle maps it to -180..180, so 350 becomes
            // -10 and stays within -60..60. Without that mapping it would clamp to 60.
            targetRotY = Mathf.Clamp(Mathf.DeltaAngle(0f, transform.localEulerAngles.x), minimumY, maximumY);
        }
        else
        {
            targetRotY = Mathf.Clamp(Mathf.DeltaAngle(0f, transform.eulerAngles.x), minimumY, maximumY);
        }
    }

    public void SetTargetRotXToCurrentRotation()
    {
        if (isChild)
        {
            // Yaw is taken raw in 0..360, which fits inside the default ±360 limits, so the target
            // matches the current heading and no jump occurs.
            targetRotX = Mathf.Clamp(transform.localEulerAngles.y, minimumX, maximumX);
        }
        else
        {
            targetRotX = Mathf.Clamp(transform.eulerAngles.y, minimumX, maximumX);
        }
    }

    public void ResetRotations()
    {
        // Zeroing both the target and the applied angles, then applying at once, avoids a lerp
        // back from the old angle.
        rotX = rotY = targetRotX = targetRotY = 0.0f;
        ApplyRotations();
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Only a single turn is wrapped before clamping: -400 becomes -40, but -800 only becomes
        // -440, which then clamps to min.
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }


    public void CopyRotationToOther(MouseLook other)
    {
        other.rotX = rotX;
        other.rotY = rotY;
        other.targetRotX = targetRotX;
        other.targetRotY = targetRotY;
        // The copied values are applied to this component's transform, so the other instance's
        // transform only changes on its own next Update.
        ApplyRotations();
    }

    private void ApplyRotations()
    {
        // Starting from the current angles keeps z, and any axis this mode does not control,
        // unchanged.
        Vector3 applyingRotations = isChild ? transform.localEulerAngles : transform.eulerAngles;
        switch (axes)
        {
            case RotationAxes.MouseX:
                applyingRotations.y = rotX;
                break;
            case RotationAxes.MouseY:
                applyingRotations.x = rotY;
                break;
            case RotationAxes.MouseXAndY:
                applyingRotations.x = rotY;
                applyingRotations.y = rotX;
                break;
        }
        if (isChild)
        {
            transform.localEulerAngles = applyingRotations;
        }
        else
        {
            transform.eulerAngles = applyingRotations;
        }
    }
}
