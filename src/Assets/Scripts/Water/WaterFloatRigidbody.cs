/*
 * Lets an object drop or sink into water before it starts surface floating. Activate turns on the
 * body's gravity with setToSurface off and lerpSpeed zero. Each LateUpdate, once the object sits
 * more than 0.1 below the inherited water level previousPosition, gravity is turned off and
 * velocity is damped by waterDrag. When the body nearly stops, it goes kinematic and setToSurface
 * turns on. lerpSpeed then climbs back to the value captured in Awake, so the pull to the surface
 * starts gently. Without a Rigidbody, callers set IsVelocityZero, and it replaces the velocity
 * test.
 */
using System;
using UnityEngine;

public class WaterFloatDravelin_Rigidbody : WaterFloatOxygenBounds
{
    [SerializeField] bool active = true;
    [SerializeField] float waterDrag = 3;
    public Action OnHitWater;
    bool _isVelocityZero;
    [SerializeField] Rigidbody body;
    public bool HitWater { get; private set; }

    [HideInInspector] public float originalLerpSpeed;
    bool cameFromAir;

    public bool IsVelocityZero
    {
        get
        {
            if (body == null)
                return this._isVelocityZero;

            // A squared speed under 0.1 means a speed under about 0.32.
            return body.velocity.sqrMagnitude < 0.1f;
        }
        set
        {
            if (body == null)
                this._isVelocityZero = value;
        }
    }

    protected virtual bool CanBeSetToSurface { get { return true; } }

    protected override void Awake()
    {
        base.Awake();
        this.originalLerpSpeed = this.lerpSpeed;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (active)
        {
            Activate();
        }
    }


    protected override void LateUpdate()
    {
        if (!active)
            return;

        if (setToSurface && lerpSpeed != originalLerpSpeed)
        {
            //if you came from the air, you hit the water later, so the lerped speed should be slower towards last float speed
            float speed = cameFromAir ? 2f : 0.1f;
            lerpSpeed = Mathf.MoveTowards(lerpSpeed, originalLerpSpeed, Time.deltaTime * speed);
        }

        base.LateUpdate();

        // Kinematic bodies skip this block, so once the body is handed to surface floating this
        // physics handling stops.
        if (body == null || (!body.isKinematic))
        {
            //if the object is below the water level
            if (transform.position.y < previousPosition.y - 0.1f)
            {
                if (transform.parent != null)
                    transform.SetParent(null);

                if (body != null)
                {
                    //start floating by letting gravity do its stuff
                    if (body.useGravity)
                    {
                        // Gravity is switched off only once, so OnHitWater fires on the first
                        // frame in water.
                        body.useGravity = false;
                        if (CanBeSetToSurface && OnHitWater != null)
                            this.OnHitWater();
                    }

                    //slowling slow way by lerping velocity to zero
                    body.velocity = Vector3.Lerp(body.velocity, Vector3.zero, Time.deltaTime * waterDrag);
                    if (body.velocity.sqrMagnitude < 0.1f && CanBeSetToSurface)
                    {
                        //if velocity is low enough, float to set to surface
                        body.velocity = Vector3.zero;
                        body.isKinematic = true;
                        this.setToSurface = true;
                        return;
                    }
                }
                else
                {
                    if (!HitWater)
                    {
                        HitWater = true;
                        if (OnHitWater != null)
                            OnHitWater();
                    }

                    if (IsVelocityZero && CanBeSetToSurface)
                    {
                        setToSurface = true;
                    }
                }
            }
        }
    }


    public bool IsAboveWaterLevel()
    {
        return transform.position.y > previousPosition.y;
    }

    public bool IsActive()
    {
        return active;
    }

    public void Activate()
    {
        active = true;

        if (body != null)
        {
            body.isKinematic = false;
            body.useGravity = true;
        }

        setToSurface = false;

        // Objects starting above -0.2 count as falling in from the air; others start as already in
        // water, so HitWater is true and the body-less path never fires OnHitWater for them.
        if (transform.position.y > -0.2f)
        {
            cameFromAir = true;
        }
        else
        {
            cameFromAir = false;
        }

        HitWater = !cameFromAir;

        this.lerpSpeed = 0;
    }

    public void DeActivate()
    {
        this.active = false;
        Reset();
    }

    public void Reset()
    {

        if (body != null)
        {
            body.isKinematic = true;
            body.useGravity = false;
        }

        this.setToSurface = false;
        cameFromAir = false;
        HitWater = false;
        IsVelocityZero = false;
        this.lerpSpeed = 0;
    }

    public void SetBody(Rigidbody body)
    {
        this.body = body;
    }

}
