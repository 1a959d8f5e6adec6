/*
 * The obstacle dips down and comes back up when something enters its trigger box. Only the host
 * listens to the trigger. If it starts a sink, it sends a reliable StartSinkingJumpObstacle
 * message to the other players, whose Deserialize starts the same animation. Sink lowers
 * sinkTransform over half of animationTime, raises it over the other half, then stops particles
 * and sound. Disabling the object cancels the animation and puts the transform back.
 */
using FMODUnity;
using Steamworks;
using System.Collections;
using UnityEngine;

public class SinkingObstacle : MonoBehaviour_ID_Network {
    [SerializeField] private Transform sinkTransform = default;
    [SerializeField] private float sinkDepth = 1f;
    [SerializeField] private float animationTime = 1f;
    /// <summary>
    /// This is true only while Sink runs. The host uses it to ignore triggers during an animation.
    /// </summary>
    [SerializeField] private bool sinking = false;
    [SerializeField] private TriggerBoxEnterAction triggerBoxEnter = default;
    [SerializeField] private ParticleController particleController = default;
    [SerializeField] private StudioEventEmitter sinkingEmitter = default;
    private Vector3 startPosition = default;
    private Dravelin_Network network = default;

    private void OnDisable() {
        ResetSink();
    }

    private void Awake() {
        // Captured once as the resting position that every reset and animation returns to.
        startPosition = sinkTransform.localPosition;

        if (Dravelin_Network.IsHost) {
            triggerBoxEnter.OnTriggerAction += OnTriggerBoxEnter;
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        if (Dravelin_Network.IsHost) {
            triggerBoxEnter.OnTriggerAction -= OnTriggerBoxEnter;
        }
    }

    private void Start() {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    private void OnTriggerBoxEnter(Collider other) {
        RPC_StartSinking();
    }

    private void RPC_StartSinking() {
        // The message is sent only when the host actually started a new sink.
        if (Dravelin_Network.IsHost && StartSinking()) {
            Message_NetworkBehaviour_ID msg =
                new Message_NetworkBehaviour_ID(Messages.StartSinkingJumpObstacle, network.NetworkIDManager, ObjectIndex);
            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    private bool StartSinking() {
        // Only the host refuses while already sinking. On other players, a message always restarts
        // the animation from the top.
        if (Dravelin_Network.IsHost && sinking) {
            return false;
        }

        // Any running Sink is stopped and the transform snapped back first, so a restart never
        // begins from a lowered position.
        ResetSink();
        StartCoroutine(Sink());

        if(particleController != null) {
            particleController.PlayParticles();
        }

        return true;
    }

    private void ResetSink() {
        StopAllCoroutines();
        sinkTransform.localPosition = startPosition;
        sinking = false;
    }

    private IEnumerator Sink() {
        sinking = true;

        float startTime = Time.time;
        float halfAnimationTime = animationTime / 2f;
        bool rising = false;

        // This is taken after the reset, so the target lies sinkDepth units along negative
        // sinkTransform.up from the resting point.
        Vector3 endPosition = sinkTransform.localPosition - sinkTransform.up * sinkDepth;

        sinkingEmitter.PlaySafe();

        while (true) {
            // Progress through the current half. For example, animationTime 2 gives halves of one
            // second, so 0.5 s in the transform is halfway down. Vector3.Lerp clamps this value,
            // so overshoot on the last frame of a half lands exactly on the end point.
            float delta = (Time.time - startTime) / halfAnimationTime;
            // The sound parameter gets the raw progress, which runs from 0 to 1 while sinking and
            // again while rising.
            sinkingEmitter.SetParameter("depth", delta);
            Vector3 start = rising ? endPosition : startPosition;
            Vector3 end = rising ? startPosition : endPosition;
            sinkTransform.localPosition = Vector3.Lerp(start, end, delta);

            if (delta >= 1f) {
                if (rising) break;
                else rising = true;
                // Resetting the clock starts the rising half at 0.
                startTime = Time.time;
            }

            yield return null;
        }

        sinkTransform.localPosition = startPosition;
        sinking = false;

        if (particleController != null) {
            particleController.StopParticles();
        }

        sinkingEmitter.StopSafe();
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID) {
        switch (msg.Type) {
            case Messages.StartSinkingJumpObstacle:
                // The result of StartSinking is returned as the message result.
                return StartSinking();
        }

        return base.Deserialize(msg, remoteID);
    }
}
