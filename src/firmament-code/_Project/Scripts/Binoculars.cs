/*
 * A zoom tool that runs only for the local player. Pressing LMB fades the screen to black, hides
 * the binocular and arm meshes, shows an overlay image, applies the stored zoom and lowers mouse
 * sensitivity, then fades back in. Releasing LMB fades out, restores everything in ResetBinoculars
 * and fades back in. While the tool is active, the scroll wheel moves a target FOV between minFOV
 * and maxFOV, and activeFOV eases toward it each frame. The saved default sensitivity is shared by
 * all of these paths, and each path restores it from that saved value.
 */
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Binoculars : UsableTool
{
	[SerializeField] private float minFOV;
	[SerializeField] private float zoomAmount;
	[SerializeField] private float zoomSpeed;
	[SerializeField] private float activeFOV = 30;
	[SerializeField] private float fadeSpeed = 1;
	[SerializeField] private float sensitivityMultiplier = 0.5f;

	[SerializeField] private MeshRenderer binocularModel;
	private CanvasHelper canvas;

	private float defaultFOV = 50;
	private float maxFOV;
	private float targetFOV = 50;

	private bool active;

	private Settings settings;

	private float defaultMouseSensitivity;

	protected override void Start()
	{
		base.Start();
		canvas = ComponentManager<CanvasHelper>.Value;
		settings = ComponentManager<Settings>.Value;

		// The widest zoom is 10 degrees under the default. With defaultFOV 50 that gives 40,
		// unless minFOV is above 40, in which case minFOV wins.
		maxFOV = Mathf.Clamp(defaultFOV - 10, minFOV, defaultFOV);

		// This is captured before any zoom has lowered the setting.
		defaultMouseSensitivity = settings.controls.MouseSensitivity;
	}

	protected override bool Update()
	{
		if (!playerNetwork.IsLocalPlayer)
		{
			return false;
		}

		if (CanvasHelper.ActiveMenu != MenuType.None)
		{
			return false;
		}

		//Input
		if (MyInput.GetButtonDown("LMB"))
		{
			SetState(true);
		}
		else if (MyInput.GetButtonUp("LMB"))
		{
			SetState(false);
		}

		// This is taken from activeFOV before this frame's lerp, so the sensitivity lags the zoom
		// by one frame.
		float normalized = Helper.NormalizeValue(activeFOV, minFOV, maxFOV);

		if (active)
		{
			//Scroll
			float scroll = Input.GetAxis("Mouse ScrollWheel");
			// Scrolling down widens the view and scrolling up narrows it. The step is zoomAmount
			// times deltaTime per frame, not a fixed amount per notch.
			if (scroll < 0)
			{
				targetFOV += zoomAmount * Time.deltaTime;
			}
			else if (scroll > 0)
			{
				targetFOV -= zoomAmount * Time.deltaTime;
			}
			targetFOV = Mathf.Clamp(targetFOV, minFOV, maxFOV);

			// Exponential easing: each frame closes a fraction deltaTime*zoomSpeed of the gap to
			// targetFOV.
			activeFOV = Mathf.Lerp(activeFOV, targetFOV, Time.deltaTime * zoomSpeed);

			// The overlay only appears halfway through Activate, so the camera and sensitivity
			// stay untouched during the first fade to black.
			if (canvas.binocularImage.activeSelf)
			{
				settings.controls.MouseSensitivity = defaultMouseSensitivity * Helper.MapValue(0, 1, normalized, sensitivityMultiplier, 1);

				playerNetwork.Camera.fieldOfView = activeFOV;
			}
		}
		return true;
	}

	protected override void OnToolDeSelect()
	{
		if (!playerNetwork.IsLocalPlayer)
		{
			return;
		}

		base.OnToolDeSelect();

		// Deselecting can interrupt a fade at full black. The running fades are stopped, state is
		// reset, and alpha is forced back to 0.
		StopAllCoroutines();
		ResetBinoculars();

		canvas.genericBlackFade.SetAlpha(0);
	}

	private void ResetBinoculars()
	{
		PlayerItemManager.IsBusy = false;

		if (playerAnimator != null)
		{
			playerAnimator.anim.SetBool("ItemHit", false);
		}

		SetRenderState(true);

		// Every reference is null-checked so this can run from deselection as well as from
		// Deactivate.
		if (canvas == null) canvas = ComponentManager<CanvasHelper>.Value;
		// This is read before the overlay is hidden. Sensitivity is only restored when zoom had
		// actually changed it.
		bool zoomed = canvas != null && canvas.binocularImage != null && canvas.binocularImage.activeSelf;
		if (canvas != null && canvas.binocularImage != null) canvas.binocularImage.SetActive(false);
		if (playerNetwork != null && playerNetwork.Camera != null) playerNetwork.Camera.fieldOfView = defaultFOV;
		if (settings != null && zoomed) settings.controls.MouseSensitivity = defaultMouseSensitivity;
	}

	private void SetState(bool state)
	{
		// Holding the button keeps calling nothing new, so the fades are not restarted.
		if (active == state)
		{
			return;
		}

		active = state;

		PlayerItemManager.IsBusy = active;

		playerAnimator.anim.SetBool("ItemHit", active);

		// Stopping also ends the nested fade started on this behaviour, so a quick press and
		// release do not run both sequences.
		StopAllCoroutines();

		if (active)
		{
			StartCoroutine(Activate());
		}
		else
		{
			StartCoroutine(Deactivate());
		}
	}

	private void SetRenderState(bool state)
	{
		binocularModel.enabled = state;
		playerNetwork.currentModel.SetArmMeshState(state);
	}

	private IEnumerator Activate()
	{
		yield return StartCoroutine(canvas.genericBlackFade.FadeToAlpha(1, fadeSpeed));

		SetRenderState(false);
		// If an interrupted Deactivate left the overlay on, the current setting is already reduced
		// and is not saved as the default.
		if (!canvas.binocularImage.activeSelf) defaultMouseSensitivity = settings.controls.MouseSensitivity;
		canvas.binocularImage.SetActive(true);

		// targetFOV is synced so zoom resumes at the last level instead of jumping.
		playerNetwork.Camera.fieldOfView = targetFOV = activeFOV;
		settings.controls.MouseSensitivity = defaultMouseSensitivity * sensitivityMultiplier;

		yield return StartCoroutine(canvas.genericBlackFade.FadeToAlpha(0, fadeSpeed));
	}

	private IEnumerator Deactivate()
	{
		// Leaving zoom fades with fadeSpeed doubled.
		yield return StartCoroutine(canvas.genericBlackFade.FadeToAlpha(1, fadeSpeed * 2));

		ResetBinoculars();

		yield return StartCoroutine(canvas.genericBlackFade.FadeToAlpha(0, fadeSpeed * 2));
	}
}
