using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationConnection {
    [HideInInspector]
    public string name;
	public string layerName;
	public string stateName;
	public string functionName;
	public string functionParameter;
	public GameObject objectReciever;
	/// <summary>
	/// Measured in normalized state time. 0.5 is halfway through the first pass, and values above 1
	/// fall in later loops.
	/// </summary>
	public float timeOfEvent;
	[HideInInspector]
    public bool active = false;
	[HideInInspector]
    public bool calledEvent = false;
	[HideInInspector]
    public float lastNormalizedTime = 0f;
}

/// <summary>
/// Calls a named method on objectReciever once per entry into an animator state, when that state's
/// normalized time reaches timeOfEvent.
/// </summary>
public class AnimationEventCaller : MonoBehaviour
{
	[SerializeField]
    private Animator anim;
    [SerializeField]
    private List<AnimationConnection> connections = new List<AnimationConnection>();

	private void Update() {
		// If no animator, return
		if(anim == null) {
			return;
		}
		// Go trough all connections
		foreach(AnimationConnection connection in connections) {
			// Collect layer index
			int layer = anim.GetLayerIndex(connection.layerName);
			// Get Animator state
			AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(layer);
			// If valid animator state
			if(state.IsName(connection.stateName)) {
				// If object for event is active in scene
				if(connection.objectReciever.activeInHierarchy) {
					// If event has not been called yet
					if(connection.calledEvent == false) {
						// "Lock" connection
						connection.active = true;
						// When event has been called
						if(state.normalizedTime >= connection.timeOfEvent) {
							// Call event
							connection.objectReciever.SendMessage(connection.functionName, connection.functionParameter, SendMessageOptions.DontRequireReceiver);
							// Set event as called
							connection.calledEvent = true;
							// The event has fired, so the leave-state branch must not fire it a
							// second time.
							connection.active = false;
						}
					} else if(!connection.active) {
						// A drop in normalized time means the state restarted while keeping its
						// name. For example, 0.95 followed by 0.05 re-arms the event. A looping
						// clip keeps counting up (1.2, 2.3), so it fires only once per entry.
						if(state.normalizedTime < connection.lastNormalizedTime) {
							connection.calledEvent = false;
							connection.active = false;
						}
					}
					// Update time
					connection.lastNormalizedTime = state.normalizedTime;
				}
			} else {
				// If animator state is not valid but connection is setup do direct call
				if(connection.active) {
					// The state was left before reaching timeOfEvent, so the pending call is made
					// now rather than lost. With timeOfEvent 0.9 and an exit at 0.8, it fires on
					// the first frame outside the state.
					connection.objectReciever.SendMessage(connection.functionName, connection.functionParameter, SendMessageOptions.DontRequireReceiver);
					// Set event as called
				    connection.calledEvent = true;
				    connection.active = false;
				}
				// If connection is reset from earlier do reset
				if(connection.calledEvent == true && !connection.active) {
					// Re-arms the connection once its state is left, so the next entry can fire
					// again.
					connection.calledEvent = false;
				}
			}
		}		
	}

	/// <summary>
	/// Runs in the editor only and changes just the label shown in the inspector list.
	/// </summary>
	private void OnValidate() {
		// Update names inside inspector to make easier to debug
		foreach(AnimationConnection connection in connections) {
			if(string.IsNullOrEmpty(connection.functionName)) {
				connection.name = "Set a function name";
			} else {
				connection.name = connection.stateName + " | " + connection.functionName;
			}
		}
	}
}
