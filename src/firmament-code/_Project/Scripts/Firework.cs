/*
 * A host-authoritative firework. Each peer gives it an initial velocity kick and pushes it forward
 * every frame. Only the host counts down lifeTime and has a live collider, so only the host
 * decides when it explodes. ExplodeRPC picks a random particle index, sends Firework_Explode to
 * the other peers and explodes locally; clients explode when Deserialize receives that message, so
 * every peer uses the same position and effect. Explode reads currentColor, so SetColor has to be
 * called before the firework explodes.
 */
using UnityEngine;

public class Firework : MonoBehaviour_ID_Network
{
    [HideInInspector]
    public float lifeTime = 1.0f;
    [SerializeField] private float initialForce = 5;
    [SerializeField] private float constantForce = 5;
    [SerializeField] private float damage = 20;

    [SerializeField]
    public Interval_Float lifeTimeInterval;

    [SerializeField] SO_ColorValue defaultColor;

    SO_ColorValue currentColor;

    [SerializeField] private Collider fireworkCollider;
    [SerializeField] private ParticleSystem[] particleSystemPrefabs;

    [SerializeField] private Transform smokeTrail;

    [SerializeField]
    [FMODUnity.EventRef] private string eventRef_explode = string.Empty;

    private Rigidbody body;

    /// <summary>
    /// This stops the lifetime countdown from firing again before the deferred Destroy takes
    /// effect.
    /// </summary>
    private bool exploded;

    private Dravelin_Network network;

    private void Awake()
    {
        InitializeCollider();

        body = GetComponent<Rigidbody>();

        // VelocityChange ignores mass, so the firework leaves at initialForce units per second
        // along its forward axis.
        body.AddForce(transform.forward * initialForce, ForceMode.VelocityChange);
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    private void Update()
    {
        // Clients never count down; they wait for the host's message.
        if (Dravelin_Network.IsHost)
        {
            lifeTime -= Time.deltaTime;
            if (lifeTime <= 0 && !exploded)
            {
                ExplodeRPC();
            }
        }
        // This runs on every peer so the flight looks the same locally. Acceleration mode ignores
        // mass.
        body.AddForce(transform.forward * constantForce, ForceMode.Acceleration);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (Dravelin_Network.IsHost)
        {
            TryToDamageEntity(collision.transform);
            ExplodeRPC();
        }
    }

    public void SetColor(int uniqueColorIndex)
    {
        SO_ColorValue color = null;

        // A negative index means no chosen colour. A failed lookup also falls back to
        // defaultColor.
        if (uniqueColorIndex >= 0)
        {
            color = ColorPicker.GetColorFromUniqueIndex((uint)uniqueColorIndex);
        }

        if (color == null)
        {
            color = defaultColor;
        }

        currentColor = color;
    }

    private void ExplodeRPC()
    {
        if (Dravelin_Network.IsHost)
        {
            // The integer Random.Range excludes its upper bound, so with 4 prefabs the index is 0
            // to 3.
            Message_Firework_Explode msg = new Message_Firework_Explode(Messages.Firework_Explode, network.NetworkIDManager, ObjectIndex, transform.position, Random.Range(0, particleSystemPrefabs.Length));
            // Target.Other excludes the host, which explodes directly on the next line instead.
            network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            Explode(msg.Position, msg.particlePrefabIndex);
        }
    }

    private void Explode(Vector3 position, int particlePrefabIndex)
    {
        // An index from a peer that is out of range for this prefab array falls back to the first
        // effect.
        if (particlePrefabIndex < 0 || particlePrefabIndex >= particleSystemPrefabs.Length)
        {
            particlePrefabIndex = 0;
        }

        exploded = true;
        ParticleSystem particleSystem = Instantiate(particleSystemPrefabs[particlePrefabIndex], position, Quaternion.identity);

        var mainModule = particleSystem.main;

        mainModule.startColor = currentColor.buttonColor;

        particleSystem.Play(true);

        if (smokeTrail != null)
        {
            // The trail is detached so it outlives the firework and is destroyed 6 seconds later.
            smokeTrail.SetParentSafe(null);
            
            if (smokeTrail != null && smokeTrail.gameObject != null)
            {
                Destroy(smokeTrail.gameObject, 6);
            }            
        }

        FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_explode, transform.position);

        // The ID is unregistered before Destroy so no further messages are routed to this object.
        NetworkIDManager.RemoveNetworkID(this, typeof(Firework));
        // The pre-increment raises the local counter first and then stores the new value. This
        // happens on each peer that explodes the firework.
        AchievementHandler.SetStat(StatType.stat_player_fireworks_launched, ++AchievementHandler.Stat_player_fireworks_launched);

        Destroy(gameObject);
    }

    private void TryToDamageEntity(Transform transform)
    {
        Network_Entity_Redirect netRedirect = transform.GetComponent<Network_Entity_Redirect>();

        if (netRedirect != null && netRedirect.entity != null)
        {
            Network_Host host = ComponentManager<Network_Host>.Value;

            if (host != null)
            {
                host.DamageEntity(netRedirect.entity, transform, damage, transform.position, Vector3.up, EntityType.Environment, null);
            }
        }
    }

    private void InitializeCollider()
    {
        // The collider starts disabled everywhere. Only the host turns it on, 0.1 s after
        // spawning.
        fireworkCollider.enabled = false;

        if (Dravelin_Network.IsHost)
        {
            Invoke("EnableCollider", 0.1f);
        }
    }

    private void EnableCollider()
    {
        // Host status is checked again because it could change during the delay.
        fireworkCollider.enabled = Dravelin_Network.IsHost;        
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, Steamworks.CSteamID remoteID)
    {
        Messages t = msg.Type;
        if (t == Messages.Firework_Explode)
        {
            // Other message types fall through to the base handler.
            Message_Firework_Explode m = (Message_Firework_Explode)msg;
            Explode(m.Position, m.particlePrefabIndex);
            return false;
        }
        return base.Deserialize(msg, remoteID);
    }
}
