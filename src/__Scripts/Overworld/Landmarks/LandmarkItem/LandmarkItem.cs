/*
 * Base for objects inside a landmark that are saved, reset and tracked on the network. The
 * landmark sets localLandmarkPosition and, on a new game, calls AssignIndexAndTrack. Each reset
 * re-enables the object when resetOnLandmarkReset is set, and subclasses override GetSave.
 */
using UnityEngine;

public class LandmarkItem : MonoBehaviour
{
    public MonoBehaviour_ID_Network connectedBehaviourID;
    public Vector3 localLandmarkPosition;
    [SerializeField] Object trackBehaviourIDType;

    public bool resetOnLandmarkReset = true;

    #region Unity Calls
    protected virtual void OnDestroy()
    {
        if (connectedBehaviourID != null)
        {
            NetworkIDManager.RemoveNetworkID(connectedBehaviourID, connectedBehaviourID.GetType());
        }
    }

    void OnValidate()
    {
        if (connectedBehaviourID == null)
        {
            connectedBehaviourID = GetComponent<MonoBehaviour_ID_Network>();
        }
    }
    #endregion

    public virtual RGD_LandmarkItem GetSave()
    {
        return new RGD_LandmarkItem(this);
    }

    public virtual void OnLandmarkReset()
    {
        ResetLandmarkItem();
    }

    protected virtual void ResetLandmarkItem()
    {
        if (resetOnLandmarkReset)
        {
            gameObject.SetActiveSafe(true);
        }
    }

    public void AssignIndexAndTrack(uint objectIndex)
    {
        if (connectedBehaviourID != null)
        {
            connectedBehaviourID.ObjectIndex = objectIndex;

            // A set trackBehaviourIDType is resolved by its asset name, so that name must match a
            // loadable type; otherwise the component's own type is used.
            System.Type type = trackBehaviourIDType != null ? System.Type.GetType(trackBehaviourIDType.name) : connectedBehaviourID.GetType();
            NetworkIDManager.AddNetworkID(connectedBehaviourID, type);
        }
    }
}
