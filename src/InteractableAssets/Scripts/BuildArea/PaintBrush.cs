/*
 * Paint tool for the local player. Each frame it raycasts for a block under the cursor and draws a
 * live preview of the selected colours and pattern on that block. On use it charges paint, paints
 * the block and sends the change over the network. The static PreviewData snapshot keeps the
 * block's real colours so any preview can be undone, and every path that paints, picks a colour or
 * leaves a block resets it first. GetPaintSideFromPaintAxis turns a hit into a side code (1 or 2
 * for one side, 3 for both, 0 for none), which preview, painting and colour picking all share.
 * HandleBlobs tints the brush's blob meshes to show the current colours and the one-side mode.
 */
using FMODUnity;
using Steamworks;
using UnityEngine;

public class PaintBrush : UsableTool
{
	/// <summary>
	/// Snapshot of one block's real colours and pattern indexes, taken before a preview is drawn on
	/// it; currentPreviewSide is -1 while no preview side is applied.
	/// </summary>
	public struct PreviewPaintData
	{
		public Block block;

		public SO_ColorValue colorA;

		public SO_ColorValue colorB;

		public SO_ColorValue patternColorA;

		public SO_ColorValue patternColorB;

		public uint patternIndex1;

		public uint patternIndex2;

		public int currentPreviewSide;

		/// <summary>
		/// Moves the preview to a block and side. A new block first has the old block restored,
		/// then its current colours are captured. A changed side has the earlier side restored
		/// before the new one is drawn.
		/// </summary>
		public void PreviewSide(Block block, SO_ColorValue primary, SO_ColorValue secondary, int paintSide, uint patternIndex)
		{
			if (this.block != block)
			{
				if (currentPreviewSide != -1)
				{
					ResetPreview();
				}
				if (block != null)
				{
					this.block = block;
					colorA = block.currentColorA;
					colorB = block.currentColorB;
					patternColorA = block.currentPatternColorA;
					patternColorB = block.currentPatternColorB;
					patternIndex1 = block.currentPatternIndex1;
					patternIndex2 = block.currentPatternIndex2;
					currentPreviewSide = -1;
				}
			}
			// A null target after an earlier preview ends here, because ResetPreview cleared
			// block.
			if (!(this.block != null))
			{
				return;
			}
			if (currentPreviewSide != paintSide)
			{
				if (currentPreviewSide != -1)
				{
					ResetPreview();
				}
				currentPreviewSide = paintSide;
			}
			// After a side change, ResetPreview has cleared block, so nothing is drawn on this
			// call. The next call sees a different block, captures its colours again and applies
			// the new side.
			if (this.block != null)
			{
				this.block.SetInstanceColorAndPattern(primary, secondary, paintSide, patternIndex);
			}
		}

		/// <summary>
		/// Writes the captured colours back over whichever side was previewed, with side 3
		/// restoring sides 1 and 2 separately, then empties the snapshot. With no block it does
		/// nothing.
		/// </summary>
		public void ResetPreview()
		{
			if (block == null)
			{
				return;
			}
			if (currentPreviewSide == 1)
			{
				block.SetInstanceColorAndPattern(colorA, patternColorA, 1, patternIndex1);
			}
			if (currentPreviewSide == 2)
			{
				block.SetInstanceColorAndPattern(colorB, patternColorB, 2, patternIndex2);
			}
			if (currentPreviewSide == 3)
			{
				block.SetInstanceColorAndPattern(colorA, patternColorA, 1, patternIndex1);
				block.SetInstanceColorAndPattern(colorB, patternColorB, 2, patternIndex2);
			}
			block = null;
			currentPreviewSide = -1;
			colorA = null;
			colorB = null;
			patternColorA = null;
			patternColorB = null;
			patternIndex1 = 0u;
			patternIndex2 = 0u;
		}

		/// <summary>
		/// Called after a real paint so the snapshot holds the new colours; without it the next
		/// reset would undo the paint.
		/// </summary>
		public void OnBlockPainted()
		{
			colorA = block.currentColorA;
			colorB = block.currentColorB;
			patternColorA = block.currentPatternColorA;
			patternColorB = block.currentPatternColorB;
			patternIndex1 = block.currentPatternIndex1;
			patternIndex2 = block.currentPatternIndex2;
		}
	}

	/// <summary>
	/// Static, so a single preview is shared by every PaintBrush instance.
	/// </summary>
	public static PreviewPaintData PreviewData;

	public ParticleSystem paintParticles;

	public MeshRenderer blob_primary;

	public MeshRenderer blob_primary_half;

	public MeshRenderer blob_secondary;

	public MeshRenderer blob_secondary_half;

	[SerializeField]
	[EventRef]
	private string eventRef_paint;

	private CanvasHelper canvas;

	private ColorMenu colorMenu;

	private ParticleSystem[] particleSystems;

	private Block aimedAtBlock;

	private Transform lockedPivot;

	private MaterialPropertyBlock propertyBlock;

	/// <summary>
	/// Toggled by the PaintOneSide key; while false, preview and painting cover both sides (side
	/// 3).
	/// </summary>
	private bool singleSidedPainting;

	protected override void Start()
	{
		base.Start();
		canvas = ComponentManager<CanvasHelper>.Value;
		lockedPivot = SingletonGeneric<GameManager>.Singleton.lockedPivot;
		particleSystems = paintParticles.GetComponentsInChildren<ParticleSystem>();
	}

	/// <summary>
	/// Returns false for non-local players. With no menu open, it handles the menu and one-side
	/// keys, colour picking and the preview. With the paint menu open, releasing the right button
	/// closes it.
	/// </summary>
	protected override bool Update()
	{
		if (!playerNetwork.IsLocalPlayer)
		{
			return false;
		}
		if (colorMenu == null)
		{
			colorMenu = ComponentManager<ColorMenu>.Value;
		}
		base.Update();
		// The cost display is forced on each frame, switched off again while any menu is open, and
		// otherwise refreshed.
		if (!colorMenu.cursorCostCollection.gameObject.activeInHierarchy)
		{
			colorMenu.cursorCostCollection.gameObject.SetActive(value: true);
		}
		if (CanvasHelper.ActiveMenu != MenuType.None && colorMenu.cursorCostCollection.gameObject.activeInHierarchy)
		{
			colorMenu.cursorCostCollection.gameObject.SetActive(value: false);
		}
		else
		{
			colorMenu.RefreshCursorCostCollection();
		}
		if (CanvasHelper.ActiveMenu == MenuType.None)
		{
			canvas.displayTextManager.ShowText(Helper.GetTerm("Game/ColorMenu/MoreColors"), MyInput.Keybinds["RMB"].MainKey, 1);
			if (MyInput.GetButtonDown("RMB"))
			{
				canvas.OpenMenuCloseOther(MenuType.PaintMenu, openRadialWheel: false);
			}
			else
			{
				canvas.displayTextManager.ShowText(Helper.GetTerm("Game/ColorMenu/PaintOneSide"), MyInput.Keybinds["PaintOneSide"].MainKey, 2);
				if (MyInput.GetButtonDown("PaintOneSide"))
				{
					singleSidedPainting = !singleSidedPainting;
					RuntimeManager.PlayOneShot(eventRef_paint, base.transform.position);
				}
				RaycastHit hitInfo;
				// Reach is 1.5 times the use distance, the same range OnToolUse uses, so the
				// preview matches what a click would paint.
				if (Helper.HitAtCursor(out hitInfo, Player.UseDistance * 1.5f, LayerMasks.MASK_Block))
				{
					aimedAtBlock = hitInfo.transform.GetComponentInParent<Block>();
				}
				else
				{
					aimedAtBlock = null;
				}
				if (aimedAtBlock != null)
				{
					if (aimedAtBlock.buildableItem.settings_buildable.PrimaryPaintAxis != Axis.None)
					{
						canvas.displayTextManager.ShowText(Helper.GetTerm("Controls/ColorPick"), MyInput.Keybinds["ColorPick"].MainKey, 3);
					}
					else
					{
						canvas.displayTextManager.HideDisplayTexts(3);
					}
					if (MyInput.GetButtonDown("ColorPick"))
					{
						PreviewData.ResetPreview();
						// The preview is undone first so the picked colours come from the real
						// paint; ignoring the one-side setting makes the pick read the side given
						// by the block's paint axis.
						ColorPickFromBlock(aimedAtBlock, GetPaintSideFromPaintAxis(aimedAtBlock, hitInfo, careAboutSingleSidedSetting: false));
					}
				}
				else
				{
					canvas.displayTextManager.HideDisplayTexts(3);
				}
				// Runs even with nothing aimed at: a null block gives side 0 and PreviewPaint
				// clears the preview.
				PreviewPaint(aimedAtBlock, GetPaintSideFromPaintAxis(aimedAtBlock, hitInfo, careAboutSingleSidedSetting: true));
			}
		}
		else if (MyInput.GetButtonUp("RMB") && CanvasHelper.ActiveMenu == MenuType.PaintMenu)
		{
			// Closing the menu also hides all three hint slots.
			canvas.CloseMenu(MenuType.PaintMenu);
			canvas.displayTextManager.HideDisplayTexts(1);
			canvas.displayTextManager.HideDisplayTexts(2);
			canvas.displayTextManager.HideDisplayTexts(3);
		}
		HandleBlobs();
		return true;
	}

	/// <summary>
	/// Hides the menu, hints and cost display and restores any previewed block, so no preview
	/// colours stay on a block after the tool is put away.
	/// </summary>
	protected override void OnToolDeSelect()
	{
		if (!(playerNetwork != null) || !playerNetwork.IsLocalPlayer)
		{
			return;
		}
		if (canvas != null)
		{
			canvas.CloseMenu(MenuType.PaintMenu);
			canvas.displayTextManager.HideDisplayTexts(1);
			canvas.displayTextManager.HideDisplayTexts(2);
			canvas.displayTextManager.HideDisplayTexts(3);
		}
		if (colorMenu != null)
		{
			colorMenu.cursorCostCollection.gameObject.SetActive(value: false);
		}
		PreviewData.ResetPreview();
	}

	/// <summary>
	/// Paints only when both colours are set, the materials suffice and the cursor hits a paintable
	/// block that doesn't already have the requested colours and pattern.
	/// </summary>
	protected override void OnToolUse()
	{
		if (colorMenu == null)
		{
			colorMenu = ComponentManager<ColorMenu>.Value;
		}
		SO_ColorValue primaryColor = colorMenu.primaryColorPicker.SelectedColorValue;
		// In single-colour mode the primary colour fills both slots; with no pattern button
		// selected the pattern index is 0.
		SO_ColorValue secondaryColor = ((!ColorMenu.UseTwoColors) ? primaryColor : colorMenu.secondaryColorPicker.SelectedColorValue);
		uint patternIndex = (PatternButton.CurrentButton != null ? PatternButton.CurrentButton.pattern.uniquePatternIndex : 0u);
		if (primaryColor == null || secondaryColor == null)
		{
			return;
		}
		if (!colorMenu.HasEnoughMaterialsToPaint())
		{
			return;
		}
		if (Helper.HitAtCursor(out var hitInfo, Player.UseDistance * 1.5f, LayerMasks.MASK_Block))
		{
			Block block = hitInfo.transform.GetComponentInParent<Block>();
			if (block == null)
			{
				return;
			}
			// Undoing the preview before HasColor makes that check see the block's real colours
			// instead of the preview.
			PreviewData.ResetPreview();
			int paintSide = GetPaintSideFromPaintAxis(block, hitInfo, careAboutSingleSidedSetting: true);
			if (!block.buildableItem.settings_buildable.Paintable || block.HasColor(primaryColor, secondaryColor, paintSide, patternIndex))
			{
				return;
			}
			Vector3 toCamera = playerNetwork.Camera.transform.position - hitInfo.point;
			// The effect point is pulled 0.25 units toward the camera and stored in lockedPivot's
			// local space, where PaintBlock parents the particles.
			Vector3 localPosition = lockedPivot.InverseTransformPoint(hitInfo.point + toCamera.normalized * 0.25f);
			Message_PaintBlock message = new Message_PaintBlock(Messages.PaintBlock, playerNetwork, block.ObjectIndex, localPosition, primaryColor, secondaryColor, paintSide, patternIndex);
			// The host sends to the others and paints at once with checks skipped, since they were
			// just made; a client only sends the message to the host.
			if (Dravelin_Network.IsHost)
			{
				playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				PaintBlock(block, localPosition, primaryColor, secondaryColor, paintSide, patternIndex, skipValidChecks: true);
			}
			else
			{
				playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
		}
		// Triggered even when the raycast missed, but not after an early return.
		playerAnimator.SetAnimation(PlayerAnimation.Trigger_ItemHitTrigger, value: false);
	}

	/// <summary>
	/// Returns false on a null block or colour, or, unless skipValidChecks is set, on an
	/// unpaintable block or one already painted this way. Only the local player pays the colour
	/// costs from colorMenu.currentPaintCost (not in god mode) and counts the paint statistic.
	/// </summary>
	public bool PaintBlock(Block block, Vector3 localLockedPivotPosition, SO_ColorValue primary, SO_ColorValue secondary, int paintSide, uint patternIndex, bool skipValidChecks)
	{
		if (block == null)
		{
			return false;
		}
		if (primary == null || secondary == null)
		{
			return false;
		}
		if (!skipValidChecks && (!block.buildableItem.settings_buildable.Paintable || block.HasColor(primary, secondary, paintSide, patternIndex)))
		{
			return false;
		}
		if (playerNetwork.IsLocalPlayer)
		{
			if (!Cheat.UseGodMode)
			{
				playerNetwork.Inventory.RemoveItem("Color_Red", colorMenu.currentPaintCost.redCost);
				playerNetwork.Inventory.RemoveItem("Color_Yellow", colorMenu.currentPaintCost.yellowCost);
				playerNetwork.Inventory.RemoveItem("Color_Blue", colorMenu.currentPaintCost.blueCost);
				playerNetwork.Inventory.RemoveItem("Color_White", colorMenu.currentPaintCost.whiteCost);
				playerNetwork.Inventory.RemoveItem("Color_Black", colorMenu.currentPaintCost.blackCost);
			}
			AchievementHandler.Stat_build_paintCount = AchievementHandler.Stat_build_paintCount + 1;
			AchievementHandler.SetStat(StatType.stat_build_paintCount, AchievementHandler.Stat_build_paintCount);
		}
		block.SetInstanceColorAndPattern(primary, secondary, paintSide, patternIndex);
		if (PreviewData.block == block)
		{
			PreviewData.OnBlockPainted();
		}
		// Reparenting to lockedPivot lets the message's local position place the particles, which
		// are then turned toward the painting player.
		paintParticles.transform.SetParentSafe(lockedPivot);
		paintParticles.transform.localPosition = localLockedPivotPosition;
		paintParticles.transform.LookAt(playerNetwork.transform, Vector3.up);
		paintParticles.Play();
		RuntimeManager.PlayOneShot(eventRef_paint, block.transform.position);
		// Each child particle system's start colour becomes the primary colour's button colour;
		// null entries are skipped.
		if (particleSystems != null && particleSystems.Length != 0)
		{
			ParticleSystem[] array = particleSystems;
			foreach (ParticleSystem particleSystem in array)
			{
				if (!(particleSystem == null))
				{
					ParticleSystem.MainModule main = particleSystem.main;
					main.startColor = primary.buttonColor;
				}
			}
		}
		if (colorMenu != null)
		{
			colorMenu.OnPaintbrushPaint(primary, secondary, patternIndex);
		}
		return true;
	}

	/// <summary>
	/// Draws the selected colours on the aimed block as a preview. It resets the preview when
	/// materials run short, nothing is aimed at or the block isn't paintable, and changes nothing
	/// while a colour is unset.
	/// </summary>
	private void PreviewPaint(Block block, int paintSide)
	{
		SO_ColorValue primaryColor = colorMenu.primaryColorPicker.SelectedColorValue;
		SO_ColorValue secondaryColor = ((!ColorMenu.UseTwoColors) ? primaryColor : colorMenu.secondaryColorPicker.SelectedColorValue);
		uint patternIndex = (PatternButton.CurrentButton != null ? PatternButton.CurrentButton.pattern.uniquePatternIndex : 0u);
		if (!(primaryColor == null) && !(secondaryColor == null))
		{
			if (!colorMenu.HasEnoughMaterialsToPaint())
			{
				PreviewData.ResetPreview();
				return;
			}
			if (block != null)
			{
				if (block == null)
				{
					PreviewData.ResetPreview();
					return;
				}
				if (!block.buildableItem.settings_buildable.Paintable)
				{
					PreviewData.ResetPreview();
					return;
				}
				PreviewData.PreviewSide(block, primaryColor, secondaryColor, paintSide, patternIndex);
			}
			else
			{
				PreviewData.ResetPreview();
			}
		}
	}

	/// <summary>
	/// Chooses side 1 or 2 by which side of the block's local origin a reference point lies on
	/// along the primary paint axis. CameraPosition uses the camera position in block space,
	/// LocalNormal uses the hit normal in block space, and other modes leave the point at the
	/// origin. Example: with Axis.X, a camera at local x = 0.4 gives 1 and one at x = -0.2 gives 2;
	/// NX inverts this. Y is mirrored, so a point with y = 0.5 gives 2.
	/// </summary>
	private int GetPaintSideFromPaintAxis(Block block, RaycastHit hit, bool careAboutSingleSidedSetting)
	{
		if (block == null)
		{
			return 0;
		}
		// When the one-side setting applies and is off, both sides are painted, whatever the axis.
		if (careAboutSingleSidedSetting && !singleSidedPainting)
		{
			return 3;
		}
		Vector3 center = Vector3.zero;
		Vector3 point = Vector3.zero;
		switch (block.buildableItem.settings_buildable.PaintMode)
		{
		case PaintMode.CameraPosition:
			point = block.transform.InverseTransformPoint(playerNetwork.CameraTransform.position);
			break;
		case PaintMode.LocalNormal:
			point = block.transform.InverseTransformDirection(hit.normal);
			break;
		}
		switch (block.buildableItem.settings_buildable.PrimaryPaintAxis)
		{
		case Axis.X:
			if (!(point.x < center.x))
			{
				return 1;
			}
			return 2;
		case Axis.NX:
			if (!(point.x >= center.x))
			{
				return 1;
			}
			return 2;
		case Axis.Y:
			if (!(point.y > center.y))
			{
				return 1;
			}
			return 2;
		case Axis.NY:
			if (!(point.y <= center.y))
			{
				return 1;
			}
			return 2;
		case Axis.Z:
			if (!(point.z < center.z))
			{
				return 1;
			}
			return 2;
		case Axis.NZ:
			if (!(point.z >= center.z))
			{
				return 1;
			}
			return 2;
		case Axis.All:
			return 3;
		case Axis.None:
			// A block with no paint axis gives side 0, which matches no side in preview restore or
			// colour pick.
			return 0;
		default:
			return 3;
		}
	}

	/// <summary>
	/// Side 1 or 2 loads that side's base colour, pattern colour and index; side 3 depends on
	/// DecorationPaint. Side 0 leaves patternIndex at -1 and both colours null, so both pickers
	/// fall back to the colour with unique index 0 and no pattern is selected.
	/// </summary>
	private void ColorPickFromBlock(Block block, int paintSide)
	{
		SO_ColorValue primaryColor = null;
		SO_ColorValue secondaryColor = null;
		int patternIndex = -1;
		if (paintSide == 1)
		{
			primaryColor = block.currentColorA;
			secondaryColor = block.currentPatternColorA;
			patternIndex = (int)block.currentPatternIndex1;
		}
		if (paintSide == 2)
		{
			primaryColor = block.currentColorB;
			secondaryColor = block.currentPatternColorB;
			patternIndex = (int)block.currentPatternIndex2;
		}
		if (paintSide == 3)
		{
			if (block.buildableItem.settings_buildable.DecorationPaint)
			{
				primaryColor = block.currentColorA;
				secondaryColor = block.currentColorB;
				patternIndex = (int)block.currentPatternIndex1;
			}
			else
			{
				primaryColor = block.currentColorB;
				secondaryColor = block.currentPatternColorA;
				patternIndex = (int)block.currentPatternIndex1;
			}
		}
		if (primaryColor != null)
		{
			colorMenu.primaryColorPicker.SelectButtonFromColor(primaryColor);
		}
		else
		{
			colorMenu.primaryColorPicker.SelectButtonFromColor(ColorPicker.GetColorFromUniqueIndex(0u));
		}
		if (secondaryColor != null)
		{
			colorMenu.secondaryColorPicker.SelectButtonFromColor(secondaryColor);
		}
		else
		{
			colorMenu.secondaryColorPicker.SelectButtonFromColor(ColorPicker.GetColorFromUniqueIndex(0u));
		}
		// A pattern is selected only for a valid index with two different colours.
		if (patternIndex >= 0 && primaryColor != null && secondaryColor != null && primaryColor != secondaryColor)
		{
			colorMenu.SelectPatternButtonFromIndex((uint)patternIndex);
		}
		if (primaryColor != secondaryColor && !ColorMenu.UseTwoColors)
		{
			colorMenu.Button_Secondary();
		}
	}

	/// <summary>
	/// Two-sided mode shows only the half blobs and one-side mode only the full blobs; passing null
	/// hides a blob.
	/// </summary>
	private void HandleBlobs()
	{
		if (colorMenu == null)
		{
			return;
		}
		SO_ColorValue primaryColor = colorMenu.primaryColorPicker.SelectedColorValue;
		SO_ColorValue secondaryColor = colorMenu.secondaryColorPicker.SelectedColorValue;
		if (!ColorMenu.UseTwoColors)
		{
			secondaryColor = primaryColor;
		}
		if (!singleSidedPainting)
		{
			SetBlobValue(blob_primary, null);
			SetBlobValue(blob_secondary, null);
			SetBlobValue(blob_primary_half, primaryColor);
			SetBlobValue(blob_secondary_half, secondaryColor);
		}
		else
		{
			SetBlobValue(blob_primary, primaryColor);
			SetBlobValue(blob_secondary, secondaryColor);
			SetBlobValue(blob_primary_half, null);
			SetBlobValue(blob_secondary_half, null);
		}
	}

	/// <summary>
	/// Hides the blob for a null colour or unique index 0. Otherwise it writes the paint colour to
	/// both side properties through one reused MaterialPropertyBlock, so the shared material isn't
	/// modified.
	/// </summary>
	private void SetBlobValue(MeshRenderer blob, SO_ColorValue color)
	{
		if (propertyBlock == null)
		{
			propertyBlock = new MaterialPropertyBlock();
		}
		if (color == null || color.uniqueColorIndex == 0)
		{
			blob.enabled = false;
			return;
		}
		blob.enabled = true;
		blob.GetPropertyBlock(propertyBlock);
		propertyBlock.SetColor("_Side1_Base", color.paintColor);
		propertyBlock.SetColor("_Side2_Base", color.paintColor);
		propertyBlock.SetFloat("_PaintSide", 0f);
		propertyBlock.SetFloat("_DecoPaintSelect", 3f);
		blob.SetPropertyBlock(propertyBlock);
	}
}
