/*
 * Synchronizes a rigidbody over the network with a separate visual transform. The host parents the
 * renderer to the body and sends snapshots on each tick; clients apply received snapshots to the
 * body, then ease the renderer back onto it over dirtyPhysicsTime seconds, otherwise moving it by
 * the body's velocity and turning it toward the body's rotation.
 */
using UnityEngine;

public class MonoBehaviour_NetworkTick_Physics : MonoBehaviour_NetworkTick
{
    public Transform renderer;
    public Rigidbody body;
    public float dirtyPhysicsTime;

    private Dravelin_Network network;
    private Vector3 rendererOffset;
    private bool handlingDirtyPhysics;

    private void Start()
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        // On the host the renderer simply follows the body as its child.
        if (Dravelin_Network.IsHost)
        {
            renderer.SetParent(body.transform);
        }
    }

    public virtual void Update()
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        if (network == null)
        {
            return;
        }

        // Clients never tick or send; they only smooth the renderer.
        if (Dravelin_Network.IsHost == false)
        {
            // Skipped during smoothing because the coroutine sets the renderer position itself.
            if (handlingDirtyPhysics == false)
                renderer.position += body.velocity * Time.deltaTime;

            renderer.rotation = Quaternion.Lerp(renderer.rotation, body.rotation, Time.deltaTime * 5f);

            return;
        }

        UpdateNetworkTick();
    }

    private System.Collections.IEnumerator HandleDirtyPhysics()
    {
        handlingDirtyPhysics = true;

        float time = 0;
        while (time < 1)
        {
            // If dirtyPhysicsTime is zero, the float division gives infinity and the loop ends
            // after one frame with zero offset.
            time += Time.deltaTime / dirtyPhysicsTime;
            renderer.localPosition = body.transform.localPosition + Vector3.Lerp(rendererOffset, Vector3.zero, time);
            yield return null;
        }

        handlingDirtyPhysics = false;
    }

    public override void Serialize_Update()
    {
        base.Serialize_Update();
        AddMessage(new Message_NetworkBehaviour_Physics(Messages.NetworkBehaviour_Physics, this));
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, Steamworks.CSteamID remoteID)
    {
        if (msg.Type == Messages.NetworkBehaviour_Physics)
        {
            var physicsMsg = msg as Message_NetworkBehaviour_Physics;

            this.body.transform.localPosition = physicsMsg.bodyLocalPos.Value;
            this.body.transform.rotation = Quaternion.Euler(physicsMsg.bodyRot.Value);
            this.body.velocity = physicsMsg.bodyVelocity.Value;
            this.body.angularVelocity = physicsMsg.bodyAngVelocity.Value;
            // Measured after the body moves, so this is the visual jump the coroutine fades out.
            rendererOffset = this.renderer.transform.localPosition - this.body.transform.localPosition;

            StopAllCoroutines();
            StartCoroutine(HandleDirtyPhysics());
        }

        return false;
    }
}
