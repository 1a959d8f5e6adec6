/*
 * Runs a detachable free-fly camera for the player found in a parent. Enable unparents it and
 * shows the third-person model. Update then flies it with the strafe and walk axes, Space and
 * LeftShift for vertical movement, and LeftControl multiplying speed. Disable parents it back and
 * restores player control. With cheats allowed, PageDown saves the camera pose to PlayerPrefs and
 * PageUp toggles a record mode that pins the camera to that pose. Awake must find the
 * Network_Player before the other methods run.
 */
using EZCameraShake;
using UnityEngine;

// Token: 0x020002DE RID: 734
public class FlightCamera : MonoBehaviour
{
	// Token: 0x06001B2F RID: 6959 RVA: 0x000A1BE4 File Offset: 0x0009FDE4
	private void Awake()
	{
		this.player = base.GetComponentInParent<Network_Player>();
	}

	// Token: 0x06001B30 RID: 6960 RVA: 0x000A1BF4 File Offset: 0x0009FDF4
	private void Update()
	{
		// Cheat keys are ignored while the chat field has focus, so typing in chat does not
		// trigger them.
		if (Cheat.AllowCheatsForLocalPlayer() && !ChatTextFieldController.IsChatWindowSelected)
		{
			if (Input.GetKeyDown(KeyCode.PageDown))
			{
				this.SaveRecordPos();
			}
			if (Input.GetKeyDown(KeyCode.PageUp))
			{
				this.ToggleRecordState();
			}
		}
		// Mouse look runs only when nothing else drives rotation. Because this is re-evaluated
		// every frame, clearing cameraLockTarget restores mouse look on the next frame.
		this.mouseLookScript.enabled = (this.cameraLockTarget == null && !this.record);
		if (this.record)
		{
			// Record mode skips all movement and re-applies the saved pose every frame, overriding
			// anything else that moves this transform.
			this.PlaceCameraAtRecordSpot();
		}
		else
		{
			// Holding LeftControl gives a multiplier of 5, which scales both the acceleration and
			// the speed cap.
			float num = (float)(Input.GetKey(KeyCode.LeftControl) ? 5 : 1);
			Vector3 a = new Vector3(MyInput.GetAxis("Strafe"), 0f, MyInput.GetAxis("Walk"));
			// Space wins over LeftShift when both are held.
			if (Input.GetKey(KeyCode.Space))
			{
				a.y = 1f;
			}
			else if (Input.GetKey(KeyCode.LeftShift))
			{
				a.y = -1f;
			}
			if (!ChatTextFieldController.IsChatWindowSelected)
			{
				// Input is integrated into velocity per second. For example, with
				// accelerationSpeed 20, Control held, walk axis 1 and deltaTime 0.02, velocity.z
				// grows by 20*5*0.02 = 2.
				this.velocity += a * this.accelerationSpeed * num * Time.deltaTime;
				// Each axis is clamped on its own. With maxVelocity 10 and all three axes at the
				// cap, the overall speed is about 17.3.
				float num2 = this.maxVelocity * num;
				this.velocity.x = Mathf.Clamp(this.velocity.x, -num2, num2);
				this.velocity.y = Mathf.Clamp(this.velocity.y, -num2, num2);
				this.velocity.z = Mathf.Clamp(this.velocity.z, -num2, num2);
				// The x and z components move along the camera's own right and forward, so pitch
				// tilts forward flight. The y component uses world up, so vertical flight ignores
				// where the camera looks.
				base.transform.position += base.transform.forward * this.velocity.z * Time.deltaTime;
				base.transform.position += base.transform.right * this.velocity.x * Time.deltaTime;
				base.transform.position += Vector3.up * this.velocity.y * Time.deltaTime;
				// Only axes without input this frame are damped toward zero, so released
				// directions slow down while held ones keep accelerating.
				if (a.x == 0f)
				{
					this.velocity.x = Helper.Damp(this.velocity.x, 0f, 0.1f, Time.deltaTime * this.deAccelerationSpeed);
				}
				if (a.y == 0f)
				{
					this.velocity.y = Helper.Damp(this.velocity.y, 0f, 0.1f, Time.deltaTime * this.deAccelerationSpeed);
				}
				if (a.z == 0f)
				{
					this.velocity.z = Helper.Damp(this.velocity.z, 0f, 0.1f, Time.deltaTime * this.deAccelerationSpeed);
				}
			}
			if (this.cameraLockTarget != null)
			{
				// Aims at the target raised by cameraOffset, for example 0.7 units above its
				// pivot.
				base.transform.LookAt(this.cameraLockTarget.position + Vector3.up * this.cameraOffset);
			}
			else
			{
				RaycastHit raycastHit;
				// Control plus right-click jumps toward the point under the cursor, within 1000
				// units, stopping 2 units short. Velocity is zeroed so the camera stays there. A
				// hit closer than 2 units moves the camera back away from it.
				if (Cheat.AllowCheatsForLocalPlayer() && num > 1f && MyInput.GetButtonDown("RMB") && Helper.HitAtCursor(out raycastHit, 1000f))
				{
					base.transform.position += (raycastHit.point - base.transform.position).normalized * (raycastHit.distance - 2f);
					this.velocity = Vector3.zero;
				}
			}
		}
		// This runs every frame, record mode included. It keeps the player's own mouse look off
		// and its pivot unrotated, so the body does not turn with the mouse while flying.
		this.player.PlayerScript.SetMouseLookScripts(false);
		this.player.playerPivot.localEulerAngles = Vector3.zero;
	}

	// Token: 0x06001B31 RID: 6961 RVA: 0x000A1FA4 File Offset: 0x000A01A4
	public void Enable(bool disablePlayerMovement)
	{
		base.enabled = (this.mouseLookScript.enabled = true);
		this.player.currentModel.thirdPersonSettings.ThirdPersonModel = true;
		this.player.cameraBobAnimator.enabled = false;
		// Detaching stops player movement from carrying the camera. The rotation reset and the
		// one-unit lift then start flight from a level pose just above.
		base.transform.SetParent(null);
		if (disablePlayerMovement)
		{
			this.player.PersonController.IsMovementFree = false;
			this.player.PlayerScript.SetMouseLookScripts(false);
		}
		// Camera shake stays off while flying; Disable turns it back on.
		base.transform.GetComponent<CameraShaker>().enabled = false;
		base.transform.rotation = Quaternion.identity;
		base.transform.position += Vector3.up;
	}

	// Token: 0x06001B32 RID: 6962 RVA: 0x000A205C File Offset: 0x000A025C
	public void Disable(bool teleportPlayerToCamera)
	{
		// Undoes Enable, and also resets external velocity, the water submersion state and the
		// controller type to Ground.
		base.enabled = (this.mouseLookScript.enabled = false);
		this.player.flightCamera.cameraLockTarget = null;
		this.player.currentModel.thirdPersonSettings.ThirdPersonModel = false;
		this.player.PersonController.IsMovementFree = true;
		this.player.PersonController.externalVelocity = Vector3.zero;
		this.player.PersonController.CameraSubmersionChanged(UltimateWater.SubmersionState.None, true);
		this.player.PersonController.SwitchControllerType(ControllerType.Ground);
		this.player.PlayerScript.SetMouseLookScripts(true);
		if (teleportPlayerToCamera)
		{
			// The player is moved before the camera is parented back. After SetParent the camera
			// snaps to the holder, so its flight position would be lost.
			this.player.PersonController.transform.position = base.transform.position;
		}
		base.transform.SetParent(this.player.currentModel.cameraHolder);
		// The chained assignment zeroes both local position and local rotation, seating the camera
		// exactly on the holder.
		base.transform.localPosition = (base.transform.localEulerAngles = Vector3.zero);
		base.transform.GetComponent<CameraShaker>().enabled = true;
		this.player.cameraBobAnimator.enabled = true;
	}

	// Token: 0x06001B33 RID: 6963 RVA: 0x000A2188 File Offset: 0x000A0388
	public void Toggle(bool disablePlayerMovement)
	{
		if (base.enabled)
		{
			// Leaving flight through Toggle teleports the player only if LeftShift is held at that
			// moment. disablePlayerMovement matters only when enabling.
			this.Disable(Input.GetKey(KeyCode.LeftShift));
			return;
		}
		this.Enable(disablePlayerMovement);
	}

	// Token: 0x06001B34 RID: 6964 RVA: 0x000A21A4 File Offset: 0x000A03A4
	public void ToggleRecordState()
	{
		// Turning recording on loads the saved pose. Turning it off only stops the pinning, and
		// the camera stays where it is.
		this.record = !this.record;
		if (this.record)
		{
			this.LoadRecordPos();
			ChatManager.SendDebugChatMessage("Camera recording enabled");
			return;
		}
		ChatManager.SendDebugChatMessage("Camera recording disabled");
	}

	// Token: 0x06001B35 RID: 6965 RVA: 0x000A21D8 File Offset: 0x000A03D8
	private void SaveRecordPos()
	{
		// The pose is stored as six separate floats: position x, y and z, then the Euler angles as
		// Unity reports them.
		PlayerPrefs.SetFloat("CameraRecordPosX", base.transform.position.x);
		PlayerPrefs.SetFloat("CameraRecordPosY", base.transform.position.y);
		PlayerPrefs.SetFloat("CameraRecordPosZ", base.transform.position.z);
		PlayerPrefs.SetFloat("CameraRecordRotX", base.transform.eulerAngles.x);
		PlayerPrefs.SetFloat("CameraRecordRotY", base.transform.eulerAngles.y);
		PlayerPrefs.SetFloat("CameraRecordRotZ", base.transform.eulerAngles.z);
		ChatManager.SendDebugChatMessage("Camera record pos/rot saved");
	}

	// Token: 0x06001B36 RID: 6966 RVA: 0x000A22A8 File Offset: 0x000A04A8
	private void LoadRecordPos()
	{
		// When no pose was saved, each read returns 0, which puts the camera at the world origin
		// with no rotation.
		float x = PlayerPrefs.GetFloat("CameraRecordPosX");
		float y = PlayerPrefs.GetFloat("CameraRecordPosY");
		float z = PlayerPrefs.GetFloat("CameraRecordPosZ");
		base.transform.position = (this.recordPosition = new Vector3(x, y, z));
		float x2 = PlayerPrefs.GetFloat("CameraRecordRotX");
		float y2 = PlayerPrefs.GetFloat("CameraRecordRotY");
		float z2 = PlayerPrefs.GetFloat("CameraRecordRotZ");
		base.transform.eulerAngles = (this.recordEuler = new Vector3(x2, y2, z2));
	}

	// Token: 0x06001B37 RID: 6967 RVA: 0x000A2338 File Offset: 0x000A0538
	private void PlaceCameraAtRecordSpot()
	{
		base.transform.position = this.recordPosition;
		base.transform.eulerAngles = this.recordEuler;
	}

	// Token: 0x04001D0B RID: 7435
	[Tooltip("Max speed when flying")]
	public float maxVelocity = 10f;

	// Token: 0x04001D0C RID: 7436
	[Tooltip("How fast does velocity go towards max velocity")]
	public float accelerationSpeed;

	// Token: 0x04001D0D RID: 7437
	[Tooltip("How fast does velocity go towards zero?")]
	public float deAccelerationSpeed;

	// Token: 0x04001D0E RID: 7438
	[Tooltip("Makes camera focus on a certain transform")]
	public Transform cameraLockTarget;

	// Token: 0x04001D0F RID: 7439
	public MouseLook mouseLookScript;

	// Token: 0x04001D10 RID: 7440
	private Network_Player player;

	// Token: 0x04001D11 RID: 7441
	private Vector3 velocity;

	// Token: 0x04001D12 RID: 7442
	public float cameraOffset = 0.7f;

	// Token: 0x04001D13 RID: 7443
	private bool record;

	// Token: 0x04001D14 RID: 7444
	public Vector3 recordPosition = Vector3.zero;

	// Token: 0x04001D15 RID: 7445
	public Vector3 recordEuler = Vector3.zero;
}
