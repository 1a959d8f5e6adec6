using Steamworks;
using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class MeshPath_Zipline : MeshPath, IRaycastable
{
    private CanvasHelper canvas;

    public int GetClosestPointIndexFromWorldPosition(Vector3 worldPosition, bool ignoreEndPoints)
    {
        int first = ignoreEndPoints ? 1 : 0;
        int last = ignoreEndPoints ? points.Count - 2 : points.Count - 1;
        int closestIndex = first;
        float closestDistance = float.MaxValue;
        for (int i = first; i <= last; i++)
        {
            float distance = Vector3.Distance(GetWorldPointPositionFromIndex(i), worldPosition);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestIndex = i;
            }
        }
        return closestIndex;
    }

    public Vector3 GetDirectionFromStartPointToEndPoint()
    {
        return (GetWorldPointPositionFromIndex(points.Count - 1) - GetWorldPointPositionFromIndex(0)).normalized;
    }

    public Vector3 GetLocalPointPositionFromIndex(int index)
    {
        return points[Mathf.Clamp(index, 0, points.Count - 1)];
    }

    public void GetLocalPointPositionFromIndex(int index, ref Vector3 position)
    {
        position = GetLocalPointPositionFromIndex(index);
    }

    public Vector3 GetWorldPointPositionFromIndex(int index)
    {
        return transform.TransformPoint(GetLocalPointPositionFromIndex(index));
    }

    public void OnIsRayed()
    {
        if (canvas == null)
        {
            canvas = ComponentManager<CanvasHelper>.Value;
        }
        Network_Player player = ComponentManager<Network_Player>.Value;
        if (CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy || player.ZiplinePlayer.IsAttachedToZipline || !player.Inventory.HasEquipmentOfTypeEquipped(EquipSlotType.ZiplineTool))
        {
            return;
        }

        canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Zipline/Attach", true), MyInput.Keybinds["Interact"].MainKey);
        if (MyInput.GetButtonDown("Interact") && player.ZiplinePlayer.AttachToZipline(this))
        {
            canvas.displayTextManager.HideDisplayTexts();
            MeshPathConnection connection = GetConnectionOfPath();
            Message_Zipline_Attach message = new Message_Zipline_Attach(Messages.ZiplineAttach, player, connection == null ? null : new RGD_MeshPath(connection));
            if (Dravelin_Network.IsHost)
            {
                player.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            else
            {
                player.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    public void OnRayEnter()
    {
    }

    public void OnRayExit()
    {
        if (canvas != null)
        {
            canvas.displayTextManager.HideDisplayTexts();
        }
    }
}
