/*
 * A base projectile and two variants. Initialize sets up the collider, launch force, random spin,
 * optional timed destruction and a networked pickup. Each collision is resolved to a
 * Network_Entity through Network_Entity_Redirect and reported to the owning ThrowableComponent,
 * while HandleCollision performs the one-time landing: it freezes the body, moves it to the hit
 * point, enables pickup and plays a sound. When water collision is on, Update compares height with
 * the water float every frame to apply drag, splash once and, after a second under water, freeze
 * and sink the object. Throwable_Stone damages entities and breaks on landing; Arrow damages one
 * entity and only lands on invulnerable entities after repeated hits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Throwable_Object : MonoBehaviour
{
	public Action<Vector3, ParentType> OnCollision;

	public Action OnHitWater;

	public uint throwableIndex;
	[SerializeField] private bool disablePhysicsColliderOnCollision = true;
	[SerializeField] private bool disableRigidBodyOnCollision = true;
	[SerializeField] private bool rotateBodyWithVelocity = true;
	[SerializeField] private bool moveBodyWithTranslation = true;

	public float lifeTime = 1;

	[SerializeField] private Rigidbody body;

	[SerializeField] private Collider physicsCollider;

	public bool hasLifeTime;

	public bool usePickup;

	public PickupItem_Networked pickupItem;

	public Collider pickupCollider;

	public bool useWaterCollision;

	[SerializeField] private WaterFloatDravelin2 waterFloat;

	[SerializeField] protected float waterDrag = 10;
	[SerializeField] private ParticleSystem underWaterParticles;
	[FMODUnity.EventRef]
	[SerializeField] private string eventRef_hitWaterSound;
	private IEnumerator lateWaterCoroutine;

	private bool hasBeenOverWater;

	protected bool underWater;

	private bool sink;

	public bool usesHitBoxOnClient;

	[SerializeField]
	[FMODUnity.EventRef] private string eventRef_hitSound;

	[SerializeField] private FMODUnity.StudioEventEmitter eventEmitter_projectileFly;
	[SerializeField] private float flyVelocityMagnifier = 1.0f;
	[SerializeField] private Interval_Float flyVelocityInterval;
	protected ThrowableComponent throwableComponent;

	public virtual void Initialize(ThrowableComponent throwableComponent, uint throwableIndex, uint throwablePickupIndex, Vector3 force, bool colliderEnabled)
	{
		// When the caller turns the hitbox off, usesHitBoxOnClient can still turn it back on.
		if (!colliderEnabled)
		{
			colliderEnabled = usesHitBoxOnClient;
		}

		this.throwableComponent = throwableComponent;
		this.throwableIndex = throwableIndex;
		physicsCollider.enabled = colliderEnabled;

		// The drag is saved before water handling changes it, so it can be restored above the
		// surface.
		defaultDrag = body.drag;
		body.AddForce(force);

		// The random spin is 0 to 5 rad/s on each axis.
		body.angularVelocity = new Vector3(UnityEngine.Random.Range(0.0f, 5.0f), UnityEngine.Random.Range(0.0f, 5.0f), UnityEngine.Random.Range(0.0f, 5.0f));
		if (hasLifeTime)
		{
			Destroy(gameObject, lifeTime);
		}

		if (usePickup)
		{
			// The pickup collider stays off in flight. It is enabled on landing, or one second
			// after entering water.
			pickupCollider.enabled = false;
			pickupItem.ObjectIndex = throwablePickupIndex;
			NetworkIDManager.AddNetworkID(pickupItem);
		}
	}

	protected virtual void Update()
	{
		HandleVelocitySound();

		if (useWaterCollision)
		{
			HandleWaterBehaviour();
		}
	}

	private void OnDestroy()
	{
		if (throwableComponent != null)
        {
			throwableComponent.RemoveThrownObject(this);
        }

		if (usePickup)
		{
			NetworkIDManager.RemoveNetworkID(pickupItem);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		// entity stays null unless a redirect is found. If the redirect has no entity, the nearest
		// Network_Entity up the hierarchy is used instead.
		Network_Entity_Redirect redirect = collision.collider.gameObject.GetComponentInParent<Network_Entity_Redirect>();

		Network_Entity entity = null;

		if (redirect != null)
		{
			entity = redirect.entity;

			if (entity == null)
			{
				entity = collision.collider.gameObject.GetComponentInParent<Network_Entity>();
			}
		}

		OnCollisionEvent(collision, entity);
	}

	protected virtual void OnCollisionEvent(Collision collision, Network_Entity entity)
	{
		if (throwableComponent != null)
		{
			throwableComponent.OnThrowableCollision(this, collision, entity);
		}
	}

	public virtual void HandleCollision(Vector3 collisionPosition, Vector3 normal, ParentType parentType, Network_Entity entity)
	{
		// Landing happens once. Later collision reports return here without effect.
		if (hitSomething)
		{
			return;
		}
		hitSomething = true;
		if (disableRigidBodyOnCollision)
		{
			// ContinuousSpeculative is the continuous detection mode Unity allows on kinematic
			// bodies.
			body.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
			body.isKinematic = true;
		}
		transform.position = collisionPosition;
		if (disablePhysicsColliderOnCollision)
		{
			physicsCollider.enabled = false;
		}

		if (usePickup)
		{
			if (pickupCollider != null)
			{
				pickupCollider.enabled = true;
			}
		}

		if (useWaterCollision && underWaterParticles != null)
		{
			underWaterParticles.StopSafe();
		}

		// The hit sound is skipped under water.
		if (!underWater)
		{
			FMODUnity.RuntimeManager.PlayOneShotSafe(eventRef_hitSound, collisionPosition);
		}

		OnCollision?.Invoke(collisionPosition, parentType);
	}

	public void ReflectVelocity(Vector3 normalLenght)
	{
		        // The argument is normalized, so only its direction matters and the speed is kept.
		        body.velocity = Vector3.Reflect(body.velocity, normalLenght.normalized);
	}

	protected virtual void CallOnHitWater()
	{
		OnHitWater?.Invoke();
	}

	private void HandleVelocitySound()
    {
		if (eventEmitter_projectileFly != null)
        {
			// A sinking or frozen object reports a velocity of 0 to the flight sound.
			if (!body.useGravity || body.isKinematic)
			{
				eventEmitter_projectileFly.SetParameter("velocity", 0);
				return;
			}

			if (body.useGravity)
			{
				// With speed 20, a magnifier of 0.5 and an interval of [0,8], the parameter is
				// clamped to 8.
				eventEmitter_projectileFly.SetParameter("velocity", Mathf.Clamp(body.velocity.magnitude * flyVelocityMagnifier, flyVelocityInterval.minValue, flyVelocityInterval.maxValue));
			}
        }
    }

	private void HandleWaterBehaviour()
	{		
		// Once a landed body is frozen, water handling stops.
		if (disableRigidBodyOnCollision && hitSomething)
        {
			return;
		}

		if (sink)
		{
			SinkInWater();
			return;
		}

		// Stopped or kinematic bodies skip this check. After LaterWaterHit sets kinematic, only
		// the sink branch above keeps running.
		if (body.velocity != Vector3.zero && !body.isKinematic)
		{
			// The object counts as under water at or below the water float's previous Y position.
			underWater = transform.position.y <= waterFloat.PrevYPos;
            if (underWater)
			{
				body.drag = waterDrag;
				if (moveBodyWithTranslation)
				{
					body.useGravity = false;
				}
				SinkInWater();
				// The freeze timer starts once per dive. The splash plays only if the object was
				// above water earlier, so one that spawns under water makes no splash.
				if (lateWaterCoroutine == null)
				{
					lateWaterCoroutine = LaterWaterHit();
					StartCoroutine(lateWaterCoroutine);
					if (hasBeenOverWater)
					{
						OnHitWater?.Invoke();
						ParticleManager.PlaySystem("WaterSplash_Hook", transform.position, Quaternion.LookRotation(Vector3.up));
						FMODUnity.RuntimeManager.PlayOneShot(eventRef_hitWaterSound, transform.position);
					}
				}

				// The object is detached so it sinks in world space.
				transform.SetParentSafe(null);

				if (underWaterParticles != null)
				{
					underWaterParticles.PlaySafe();
				}
			}
			else
			{
				// Surfacing cancels the pending freeze and restores drag and gravity.
				if (lateWaterCoroutine != null)
				{
					StopCoroutine(lateWaterCoroutine);
					lateWaterCoroutine = null;
				}
				body.drag = defaultDrag;
				if (moveBodyWithTranslation)
				{
					body.useGravity = true;
				}
				hasBeenOverWater = true;

				if (rotateBodyWithVelocity)
				{
					// The velocity is non-zero here because of the check above, so LookRotation
					// gets a valid direction.
					transform.rotation = Quaternion.LookRotation(body.velocity);
				}

				if (underWaterParticles != null)
				{
					underWaterParticles.StopSafe();
				}
			}
		}
	}

	private void SinkInWater()
	{
		if (moveBodyWithTranslation)
		{
			// The object moves down one unit per second and turns gradually toward pointing
			// straight down.
			transform.position += Vector3.down * Time.deltaTime;
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Vector3.down), Time.deltaTime * 0.3f);
		}
	}

	/// <summary>
	/// This only completes after a full second under water, because surfacing stops it.
	/// </summary>
	private IEnumerator LaterWaterHit()
	{
		yield return new WaitForSeconds(1.0f);
		body.isKinematic = true;
		if (usePickup)
		{
			if (pickupCollider != null)
			{
				pickupCollider.enabled = true;
			}
		}

		if (useWaterCollision)
		{			
			sink = true;

			if (underWaterParticles != null)
			{
				underWaterParticles.StopSafe();
			}
		}
	}
	/// <summary>
	/// Set by HandleCollision. Arrow reads it to hide its trail.
	/// </summary>
	protected bool hitSomething;
	private float defaultDrag;
}


public class Throwable_Stone : Throwable_Object
{
	[SerializeField] private float damage;

	[SerializeField] private ParticleSystem particlesBreak;

	protected override void OnCollisionEvent(Collision collision, Network_Entity entity)
	{
		base.OnCollisionEvent(collision, entity);

		// Every instance reports the hit, but only the thrower's local instance applies damage.
		if (!throwableComponent.playerNetwork.IsLocalPlayer)
		{
			return;
		}

		if (entity != null)
		{
			ComponentManager<Network_Host>.Value.DamageEntity(entity, collision.transform, damage, collision.contacts[0].point, collision.contacts[0].normal, EntityType.Player);
		}
	}

	public override void HandleCollision(Vector3 collisionPosition, Vector3 normal, ParentType parentType, Network_Entity entity)
	{
		base.HandleCollision(collisionPosition, normal, parentType, entity);

		// The break effect faces along the surface normal, follows the hit's parent type and is
		// destroyed after 10 s. The stone itself is removed at once.
		Component particleInstance = Instantiate(particlesBreak, collisionPosition, Quaternion.LookRotation(normal));

		Helper.SetParentFromParentType(particleInstance.transform, parentType);

		Destroy(particleInstance.gameObject, 10.0f);

		Destroy(gameObject);
	}
}

public class Arrow : Throwable_Object
{
	public bool IsExpended
	{
		get
		{
			return isExpended;
		}
	}

	[SerializeField] private float damage = 1;

	[SerializeField] private TrailRenderer trailRenderer;

	[SerializeField]
	[FMODUnity.EventRef] private string eventRef_hitMarker = string.Empty;

	[SerializeField]
	[FMODUnity.EventRef] private string eventRef_hitInvurnerable = string.Empty;

	[SerializeField] private bool isExpended;

	private int invurnabilityHits = 0;

	private int maxInvurnabilityHits = 8;

	protected override void OnCollisionEvent(Collision collision, Network_Entity entity)
	{
		// An arrow that has already dealt damage ignores all later collisions, including the
		// report to its owner.
		if (isExpended)
		{
			return;
		}
		base.OnCollisionEvent(collision, entity);

		if (!throwableComponent.playerNetwork.IsLocalPlayer)
		{
			return;
		}

		if (entity != null && !entity.IsInvurnerable)
		{
			ComponentManager<Network_Host>.Value.DamageEntity(entity, collision.transform, damage, collision.contacts[0].point, collision.contacts[0].normal, EntityType.Player);
			// The arrow is marked expended only after damaging a vulnerable entity, so hits on
			// invulnerable entities can repeat.
			isExpended = true;
		}
	}

	public override void HandleCollision(Vector3 collisionPosition, Vector3 normal, ParentType parentType, Network_Entity entity)
	{
		// Hits on an invulnerable entity do not land the arrow until the eighth such hit on this
		// arrow.
		if (entity != null)
        {
			if (!entity.IsInvurnerable)
            {
				base.HandleCollision(collisionPosition, normal, parentType, entity);
			}
            else
			{
				invurnabilityHits++;
				if (invurnabilityHits >= maxInvurnabilityHits)
                {
					base.HandleCollision(collisionPosition, normal, parentType, entity);
                }
			}
        }
        else
        {
			base.HandleCollision(collisionPosition, normal, parentType, entity);
		}

		// The owner hears a hit marker or an invulnerable sound. Non-entity hits spawn a particle
		// at the arrow facing the surface normal.
		if (entity != null)
		{
			if (throwableComponent.playerNetwork.IsLocalPlayer)
			{
				if (entity.IsInvurnerable)
				{
					FMODUnity.RuntimeManager.PlayOneShot(eventRef_hitInvurnerable, Vector3.zero);
				}
				else
				{
					FMODUnity.RuntimeManager.PlayOneShot(eventRef_hitMarker, Vector3.zero);
				}
			}
		}
		else
		{
			ParticleManager.PlaySystem("Particle_ProjectileHit", transform.position, Quaternion.LookRotation(normal));
		}
	}

	protected override void Update()
	{
		base.Update();

		if (trailRenderer != null)
		{
			// The trail is hidden while under water and switched off for good after landing.
			if (!hitSomething)
            {
				trailRenderer.enabled = !underWater;
			}
            else if (trailRenderer.enabled)
            {
				trailRenderer.enabled = false;
            }
		}
	}
}
