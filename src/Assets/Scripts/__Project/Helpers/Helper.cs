using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.AI;

public static class Helper
{
    private static IEnumerable<Network_Player> Players => ComponentManager<Dravelin_Network>.Value.remoteUsers.Values;

    #region Logging & text

    public static void LogBuild(string message)
    {
        Debug.Log(message);
    }

    public static void ClearConsole()
    {
        if (!Console.IsOutputRedirected)
        {
            Console.Clear();
        }
    }

    public static string GetTerm(string term, bool hasParameter = false)
    {
        return I2.Loc.LocalizationManager.GetTranslation(term, applyParameters: hasParameter);
    }

    public static T ObjToValue<T>(object obj)
    {
        if (obj is T value)
        {
            return value;
        }
        if (obj == null)
        {
            return default(T);
        }
        if (typeof(T).IsEnum)
        {
            return (T)Enum.ToObject(typeof(T), obj);
        }
        return (T)Convert.ChangeType(obj, typeof(T));
    }

    #endregion

    #region Scene & cursor

    public static void BroadCastToScene(SceneEvent sceneEvent)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour is SceneEventInterface receiver)
            {
                receiver.OnSceneEvent(sceneEvent);
            }
        }
    }

    public static void SetCursorVisibleAndLockState(bool visible, CursorLockMode lockMode)
    {
        Cursor.visible = visible;
        Cursor.lockState = lockMode;
    }

    public static Sprite GetSmallSteamAvatarFromID(CSteamID steamID)
    {
        int image = SteamFriends.GetSmallFriendAvatar(steamID);
        uint width, height;
        if (image <= 0 || !SteamUtils.GetImageSize(image, out width, out height))
        {
            return null;
        }
        byte[] rgba = new byte[width * height * 4];
        if (!SteamUtils.GetImageRGBA(image, rgba, rgba.Length))
        {
            return null;
        }
        Texture2D texture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false);
        texture.LoadRawTextureData(rgba);
        texture.Apply();
        return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }

    #endregion

    #region Math

    public static float MapValue(float fromMin, float fromMax, float value, float toMin, float toMax)
    {
        return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
    }

    public static float NormalizeValue(float value, float min, float max)
    {
        return Mathf.InverseLerp(min, max, value);
    }

    public static float Damp(float source, float target, float smoothing, float deltaTime)
    {
        return Mathf.Lerp(source, target, 1f - Mathf.Pow(smoothing, deltaTime));
    }

    public static int RandomOneMinus()
    {
        return UnityEngine.Random.value < 0.5f ? -1 : 1;
    }

    public static bool WithinDistance(Vector3 a, Vector3 b, float distance)
    {
        return (a - b).sqrMagnitude <= distance * distance;
    }

    public static Vector3 GetBezierCurveValue(Vector3 start, Vector3 end, float height, float t)
    {
        Vector3 control = (start + end) * 0.5f + Vector3.up * height * 2f;
        float u = 1f - t;
        return u * u * start + 2f * u * t * control + t * t * end;
    }

    public static float GetAngleBetweenObjects(Transform from, Transform to, bool ignoreHeight)
    {
        Vector3 forward = from.forward;
        Vector3 direction = to.position - from.position;
        if (ignoreHeight)
        {
            forward.y = 0f;
            direction.y = 0f;
        }
        return Vector3.Angle(forward, direction);
    }

    public static bool IsPointInOABB(Vector3 point, Transform box, Vector3 halfExtents)
    {
        Vector3 local = box.InverseTransformPoint(point);
        return Mathf.Abs(local.x) <= halfExtents.x && Mathf.Abs(local.y) <= halfExtents.y && Mathf.Abs(local.z) <= halfExtents.z;
    }

    public static bool IsPointInCollider(Vector3 point, Collider collider)
    {
        return collider.ClosestPoint(point) == point;
    }

    #endregion

    #region Layers & parents

    public static bool ObjectIsOnLayer(GameObject obj, LayerMask mask)
    {
        return (mask.value & (1 << obj.layer)) != 0;
    }

    public static bool ObjectIsOnLayerParentedToRaft(GameObject obj, LayerMask mask)
    {
        return ObjectIsOnLayer(obj, mask) && obj.transform.ParentedToRaft();
    }

    public static void SetParentFromParentType(Transform transform, ParentType parentType)
    {
        transform.SetParent(parentType == ParentType.LockedPivot ? GameManager.Singleton.lockedPivot : null);
    }

    public static Vector3 WorldPointToFOVPointLocal(Vector3 worldPoint, Transform parent)
    {
        Network_Player player = ComponentManager<Network_Player>.Value;
        if (player != null && player.Camera != null && player.HandCamera != null)
        {
            Vector3 viewport = player.Camera.WorldToViewportPoint(worldPoint);
            worldPoint = player.HandCamera.ViewportPointToRay(viewport).GetPoint(viewport.z);
        }
        return parent.InverseTransformPoint(worldPoint);
    }

    #endregion

    #region Players

    public static bool LocalPlayerIsWithinDistance(Vector3 point, float distance)
    {
        Network_Player player = ComponentManager<Network_Player>.Value;
        return player != null && WithinDistance(player.transform.position, point, distance);
    }

    public static Network_Player ClosestPlayerToPoint(Vector3 point, bool doBlockCheck)
    {
        return ClosestPlayerToPoint(point, float.MaxValue, doBlockCheck);
    }

    public static Network_Player ClosestPlayerToPoint(Vector3 point, float maxDistance = float.MaxValue, bool doBlockCheck = true)
    {
        Network_Player closest = null;
        float closestDistance = maxDistance;
        foreach (Network_Player player in Players)
        {
            if (player == null)
            {
                continue;
            }
            float distance = Vector3.Distance(point, player.transform.position);
            if (distance > closestDistance || doBlockCheck && Physics.Linecast(point, player.transform.position, LayerMasks.MASK_Block, QueryTriggerInteraction.Ignore))
            {
                continue;
            }
            closest = player;
            closestDistance = distance;
        }
        return closest;
    }

    public static bool IsValidWaterTarget(Network_Player player)
    {
        return player != null && !player.PlayerScript.IsDead && player.PersonController.controllerType == ControllerType.Water;
    }

    public static Network_Player ClosestPlayerInWaterToPoint(Vector3 point, float maxDistance)
    {
        Network_Player closest = null;
        float closestDistance = maxDistance;
        foreach (Network_Player player in Players)
        {
            if (IsValidWaterTarget(player) && Vector3.Distance(point, player.transform.position) <= closestDistance)
            {
                closest = player;
                closestDistance = Vector3.Distance(point, player.transform.position);
            }
        }
        return closest;
    }

    public static List<Network_Player> PlayersWithinRange(Vector3 point, float range)
    {
        List<Network_Player> players = new List<Network_Player>();
        foreach (Network_Player player in Players)
        {
            if (player != null && WithinDistance(player.transform.position, point, range))
            {
                players.Add(player);
            }
        }
        return players;
    }

    public static bool HasVisionToPlayer(Network_Player player, Vector3 point, bool blocksObstruct = true, QueryTriggerInteraction triggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
        int mask = LayerMasks.MASK_Obstruction | (blocksObstruct ? (int)LayerMasks.MASK_Block : 0);
        return !Physics.Linecast(point, player.transform.position, mask, triggerInteraction);
    }

    #endregion

    #region Physics & navigation

    public static bool HasClearVision(Vector3 from, Vector3 to, LayerMask mask, QueryTriggerInteraction triggerInteraction)
    {
        return HasClearVision(from, to, mask, Vector3.Distance(from, to), triggerInteraction);
    }

    public static bool HasClearVision(Vector3 from, Vector3 to, LayerMask mask, float distance, QueryTriggerInteraction triggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
        return !Physics.Raycast(from, to - from, distance, mask, triggerInteraction);
    }

    public static bool HitAtCursor(out RaycastHit hit, float distance, int layerMask = ~0)
    {
        Transform camera = Network_Player.LocalPlayerCameraTransform;
        if (camera == null)
        {
            hit = default(RaycastHit);
            return false;
        }
        return Physics.Raycast(camera.position, camera.forward, out hit, distance, layerMask);
    }

    public static RaycastInteractable FindInteractable(float distance, QueryTriggerInteraction triggerInteraction)
    {
        Transform camera = Network_Player.LocalPlayerCameraTransform;
        RaycastHit hit;
        if (camera == null || !Physics.Raycast(camera.position, camera.forward, out hit, distance, LayerMasks.MASK_RaycastInteractable, triggerInteraction))
        {
            return null;
        }
        return hit.transform.GetComponent<RaycastInteractable>();
    }

    public static Collider[] GetCollisions(BoxCollider box, LayerMask mask, float sizeMultiplier)
    {
        Vector3 halfExtents = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f * sizeMultiplier;
        return Physics.OverlapBox(box.transform.TransformPoint(box.center), halfExtents, box.transform.rotation, mask);
    }

    public static Vector3 GetClosestPointOnNavMesh(Vector3 point, float maxDistance)
    {
        NavMeshHit hit;
        return NavMesh.SamplePosition(point, out hit, maxDistance, NavMesh.AllAreas) ? hit.position : point;
    }

    public static Vector3 GetClosestPointOnNavMeshInDirectionTo(Vector3 from, Vector3 to, float distance, float checkStep, float snapDistance, NavCheckType checkType = NavCheckType.AFTER)
    {
        Vector3 direction = (to - from).normalized;
        Vector3 start = checkType == NavCheckType.AFTER ? to + direction * distance : to;
        Vector3 end = from;
        float length = Vector3.Distance(start, end);
        for (float travelled = 0f; travelled <= length; travelled += checkStep)
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(Vector3.MoveTowards(start, end, travelled), out hit, snapDistance, NavMesh.AllAreas))
            {
                return hit.position;
            }
        }
        return from;
    }

    #endregion

    #region Items

    public static void DropItem(ItemInstance item, Vector3 position, Vector3 direction, bool parentedToRaft)
    {
        ComponentManager<Network_Host>.Value.DropItem(item, position + direction, parentedToRaft);
    }

    #endregion
}
