/*
 * Syncs a sinking landmark raft across the network. The host moves it through Sink and sends its
 * pose, and other peers smooth toward the last pose received. The first player contact starts
 * sinking once. The host tells the other peers and sinks at once. A non-host sends the request to
 * the host and sinks only when a StartSinking message reaches its Deserialize. While sinking, the
 * host calls UpdateNetworkTick, and Serialize_Update queues the current position and Euler angles.
 * Deserialize stores these as targets for UpdateRemoteClient. OnLandmarkReset returns the raft to
 * the surface and rearms the trigger.
 */
using Steamworks;
using UnityEngine;
public class RaftLandmark : MonoBehaviour_NetworkTick
{
    [SerializeField] private WaterFloatDravelin2 waterFloatScript;
    public Sink sinkScript;

    private Dravelin_Network network;
    [SerializeField] private float positionLerpSpeed = 5;
    [SerializeField] private float rotationLerpSpeed = 10;

    /// <summary>
    /// These are the targets for remote smoothing. They start at zero, so they are seeded from the
    /// current transform before sinking begins.
    /// </summary>
    Vector3 networkPosition;
    Quaternion networkRotation;

    /// <summary>
    /// Blocks repeated triggers until OnLandmarkReset clears it. It is set both on local contact
    /// and when a start message arrives.
    /// </summary>
    private bool triggedSinking;

    public void OnSpawn()
    {
        if (network == null)
        {
            network = FindObjectOfType<Dravelin_Network>();
        }

        if (!Dravelin_Network.IsHost)
        {
            networkPosition = transform.position;
            networkRotation = transform.rotation;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (triggedSinking)
        {
            return;
        }

        if (other.transform.tag == "Player")
        {
            triggedSinking = true;

            if (network == null) { return; }

            Message_NetworkBehaviour message = new Message_NetworkBehaviour(Messages.RaftLandmark_StartSinking, this);

            if (Dravelin_Network.IsHost)
            {
                network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                StartSinking();
            }
            else
            {
                network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    private void Update()
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        if (!Dravelin_Network.IsHost)
        {
            UpdateRemoteClient();
        }
        else
        {
            UpdateLocalClient();
        }
    }

    private void UpdateRemoteClient()
    {
        if (sinkScript.Sinking)
        {
            if (transform != null)
            {
                // Each frame the raft moves by a fraction positionLerpSpeed * deltaTime of the
                // remaining gap. At 5 and 0.02 s, that closes 10 percent of it.
                transform.position = Vector3.Lerp(transform.position, networkPosition, positionLerpSpeed * Time.deltaTime);
                transform.rotation = Quaternion.Lerp(transform.rotation, networkRotation, rotationLerpSpeed * Time.deltaTime);
            }
        }
    }
    private void UpdateLocalClient()
    {
        if (sinkScript.Sinking)
        {
            UpdateNetworkTick();
        }
    }

    public void OnLandmarkReset()
    {
        waterFloatScript.setToSurface = true;
        sinkScript.Sinking = false;
        triggedSinking = false;
    }

    public void StartSinking(bool playParticles = true)
    {
        triggedSinking = true;
        sinkScript.Sinking = true;
        waterFloatScript.setToSurface = false;

        // A non-host seeds its targets with its current pose, so smoothing starts from where the
        // raft is instead of drifting toward the origin before the first update arrives.
        if (!Dravelin_Network.IsHost)
        {
            networkPosition = transform.position;
            networkRotation = transform.rotation;
        }
    }

    public override void Serialize_Update()
    {
        AddMessage(new Message_RaftLandmark_Update(Messages.RaftLandmark_Update, this, this));
    }
    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.RaftLandmark_Update:
                Message_RaftLandmark_Update message = msg as Message_RaftLandmark_Update;

                networkPosition = message.Position.Value;
                // Rotation travels as Euler angles and is rebuilt into a quaternion here.
                networkRotation = Quaternion.Euler(message.Euler.Value);
                return true;
            case Messages.RaftLandmark_StartSinking:
                StartSinking();
                return true;
        }
        // Unhandled message types return false.
        return false;
    }
}
[System.Serializable]
public class Message_RaftLandmark_Update : Message_NetworkBehaviour
{
    public SerializableVector3 Position;
    public SerializableVector3 Euler;
    public Message_RaftLandmark_Update(Messages type, MonoBehaviour_Network behaviour, RaftLandmark raftLandmark) : base(type, behaviour)
    {
        // The pose is captured at the moment the message is built.
        Position = new SerializableVector3(raftLandmark.transform.position);
        Euler = new SerializableVector3(raftLandmark.transform.eulerAngles);
    }
}
