using System;
using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class MeshPathBase : MonoBehaviour_ID_Network, IRaycastable, IBlockPlaced
{
    public static Action OnFinishedCreatingMeshPath;

    public static bool IsCreatingMeshPath { get; private set; }
    public static MeshPathBase StartBase { get; private set; }
    public static MeshPathBase CurrentlyAimedAtBase { get; private set; }
    public static bool MeshPathCreationIsObstructed { get; set; }
    public static float CurrentSlackSetting { get; set; }
    public static float TargetSlackSetting { get; set; }

    public Transform connectPoint;
    public MeshPath pathPrefab;
    public bool isPathSlackModifyable = true;
    public string termEndDraggingRope = string.Empty;
    [SerializeField]
    private string termStartDraggingRope = string.Empty;
    [SerializeField]
    private float defaultSlack = 0.5f;

    private CanvasHelper canvas;

    void IBlockPlaced.OnBlockPlaced()
    {
        NetworkIDManager.AddNetworkID(this, typeof(MeshPathBase));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (StartBase == this)
        {
            AbortCreatingMeshPath();
        }
        MeshPath.RemoveConnections(this);
        NetworkIDManager.RemoveNetworkID(this, typeof(MeshPathBase));
    }

    public static void AbortCreatingMeshPath()
    {
        IsCreatingMeshPath = false;
        StartBase = null;
        CurrentlyAimedAtBase = null;
        MeshPathCreationIsObstructed = false;
    }

    public void OnIsRayed()
    {
        if (canvas == null)
        {
            canvas = ComponentManager<CanvasHelper>.Value;
        }
        if (CanvasHelper.ActiveMenu != MenuType.None)
        {
            return;
        }

        if (!IsCreatingMeshPath)
        {
            if (PlayerItemManager.IsBusy)
            {
                return;
            }
            canvas.displayTextManager.ShowText(Helper.GetTerm(termStartDraggingRope), MyInput.Keybinds["Interact"].MainKey);
            if (MyInput.GetButtonDown("Interact"))
            {
                canvas.displayTextManager.HideDisplayTexts();
                StartBase = this;
                CurrentSlackSetting = TargetSlackSetting = defaultSlack;
                IsCreatingMeshPath = true;
            }
            return;
        }

        if (StartBase == this)
        {
            return;
        }
        CurrentlyAimedAtBase = this;
        if (MyInput.GetButtonDown("Interact") && !MeshPathCreationIsObstructed && MeshPath.CreateMeshPath(StartBase, this, CurrentSlackSetting, false))
        {
            AbortCreatingMeshPath();
            OnFinishedCreatingMeshPath?.Invoke();
        }
    }

    public void OnRayEnter()
    {
    }

    public void OnRayExit()
    {
        if (CurrentlyAimedAtBase == this)
        {
            CurrentlyAimedAtBase = null;
        }
    }
}
