using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

using Random = UnityEngine.Random;

public class AI_Movement : MonoBehaviour {
    public bool debug = false;
    private CustomRayHitInfo customHitInfo;

    public CharacterController characterController;
    public WaterFloatDravelin_Rigidbody waterFloat;

    #region Input Fields
    #region Movespeeds
    [SerializeField] private float _movementSpeed = 2;
    public float defaultMovementSpeed = 2f;
    [SerializeField] private float _rotationSpeed = 2;
    public float defaultRotationSpeed = 2f;

    [SerializeField] private float rotateFasterRange = 1f;
    #endregion
    #region CharacterController
    [SerializeField]
    private float gravity;
    public bool useGravity;
    public float yVelocity;
    #endregion
    #region Navmesh
    public NavMeshAgent agent;
    #endregion
    #region Model
    public Transform model;
    NavMeshPath fakePath;
    #endregion

    #region Delta
    Vector3 previousPosition;
    [HideInInspector]
    public Vector3 lastMovementDelta;
    #endregion
    #endregion
    #region Rotation
    [SerializeField] private bool rotateFasterCloserToTarget;
    #endregion


    #region Grounding and Collision



    public LayerMask obstructionLayer;

    public bool castRayToGround = false;
    [SerializeField] private float castGroundRayInterval;
    public float groundRayLength = 0.5f;
    public float groundRayRadius = 0.2f;
    public float groundRayYOffset = 0.5f;

    public bool snapToGround;
    public float snapOffset;

    [SerializeField] private int constantGroundMaterial;

    [SerializeField] private int groundMaterial;
    /// <summary>
    /// check CastRayToGround to check if this value is updated.
    /// </summary>
    public int GroundMaterial {
        get {
            return castRayToGround == false ? constantGroundMaterial : groundMaterial;
        }
    }
    [HideInInspector] public RaycastHit groundHit;
    private float castGroundRayTimer;

    public float rayCooldown = 0.4f;
    [SerializeField] private float rayLengthSide = 2;
    [SerializeField] private float rayLengthFront = 3;
    [SerializeField] private float rayStartOffset = 2;
    [Tooltip("Size of boxcast to check collision in front")]
    [SerializeField] private float frontCollisionSize = 1;
    [Tooltip("If obstruction is infront, prefer turning upwards instead of downwards")]
    [SerializeField] private bool turnUpFronCollision = true;
    public bool useCustomRayData;

    #endregion
    public bool stayUnderneathWater;
    public bool showCollisionSettings;
    [SerializeField] private float rayStartYOffset;
    [SerializeField] Interval_Float avoidCollisionRotationSpeed;
    [SerializeField] Interval_Float avoidCollisionSpeedFront;

    #region UnOrganised
    [SerializeField] private BoidSettings settings;
    Vector3 velocity;
    public MovementType movementType;
    [SerializeField] private AnimationParameterController controllerParameter;
    Vector3 forward;
    Vector3 position;

    #endregion

    private void Awake() {
        fakePath = new NavMeshPath();
        if (useCustomRayData)
            customHitInfo = new CustomRayHitInfo(transform, rayLengthSide, rayCooldown);
    }
    void Update() {
        if (Dravelin_Network.IsHost == false)
            return;

        HandleGroundRaycast();
        HandleLerpData(Time.deltaTime);

        switch (movementType) {
            case MovementType.CharacterController:
                CharacterControllerUpdate();
                break;
        }

    }
    private void LateUpdate() {
        if (movementType != MovementType.None) {
            Vector3 delta = GetMovementDelta(false);
            if (delta != Vector3.zero)
                lastMovementDelta = delta;
            previousPosition = transform.localPosition;
        }
    }
    private void OnDrawGizmosSelected() {
        if (debug) {
            Vector3 up = model != null ? model.up : Vector3.up;
            Vector3 rayStartPos = transform.position + up * groundRayYOffset;
            Vector3 rayEndPos = rayStartPos + Vector3.down * groundRayLength;

            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(rayStartPos, rayEndPos);
            Gizmos.DrawWireSphere(rayStartPos, groundRayRadius);
            Gizmos.DrawWireSphere(rayEndPos, groundRayRadius);
        }
    }
    void CharacterControllerUpdate() {

        bool hitGround = groundHit.transform != null;
        if (waterFloat != null) {
            if (waterFloat.IsActive()) {
                if (hitGround && waterFloat.IsAboveWaterLevel()) {
                    waterFloat.DeActivate();
                    useGravity = true;
                    return;
                }
                else if (waterFloat.setToSurface == false) {
                    if (waterFloat.HitWater && !waterFloat.IsAboveWaterLevel()) {
                        useGravity = false;
                        yVelocity = Mathf.Lerp(yVelocity, 0, Time.deltaTime * waterFloat.originalLerpSpeed);
                        if (yVelocity >= -0.1f) {
                            yVelocity = 0;
                            waterFloat.IsVelocityZero = true;
                        }
                    }
                    else
                        useGravity = true;
                }
            }
            else if (!hitGround) {

                bool castSuccessful = false;
                RaycastHit waterFloatHit;
                if (Physics.SphereCast(transform.position + Vector3.up * groundRayYOffset, 0.25f, Vector3.down, out waterFloatHit, 100 + BlockCreator.MaxHeight, LayerMasks.MASK_GroundMask, QueryTriggerInteraction.Ignore)) {
                    castSuccessful = true;
                    if (waterFloatHit.point.y <= -0.5f && Helper.ObjectIsOnLayer(waterFloatHit.transform.gameObject, LayerMasks.MASK_Obstruction)) {
                        castSuccessful = false;
                        //do not activate
                    }
                }

                if (!castSuccessful)
                    waterFloat.Activate();
            }
        }

        if (hitGround) {
            yVelocity = 0;
        }
        else {
            if (useGravity) {
                yVelocity -= gravity * Time.deltaTime;
            }
            if (hitGround) {
                yVelocity = 0;
            }
        }

        if (yVelocity != 0)
            characterController.Move(Vector3.up * yVelocity * Time.deltaTime);
    }
    void HandleGroundRaycast() {
        if (castRayToGround) {
            bool doCastRay = castGroundRayInterval <= 0 ? true : false;
            if (doCastRay == false) {
                castGroundRayTimer += Time.deltaTime;
                if (castGroundRayTimer >= castGroundRayInterval) {
                    castGroundRayTimer = 0;
                    doCastRay = true;
                }
            }

            if (doCastRay && RayCastHitDownwards(LayerMasks.MASK_GroundMask, model.up, -model.up, groundRayLength)) {

                groundMaterial = Helper.ObjectIsOnLayer(groundHit.transform.gameObject, LayerMasks.MASK_GroundMask_NonRaft) ? 2 : 1;
                if (snapToGround) {
                    float distance = groundHit.point.y - transform.position.y + snapOffset;
                    model.localPosition = new Vector3(0, distance, 0);
                }
            }
        }

    }
    public bool RayCastHitDownwards(LayerMask layer, Vector3 upDirection, Vector3 rayDir, float rayLenght) {
        Vector3 rayStartPos = transform.position + upDirection * groundRayYOffset;
        bool hit = Physics.SphereCast(rayStartPos, groundRayRadius, rayDir, out groundHit,
        rayLenght, layer, QueryTriggerInteraction.Ignore);

        if (debug) {
            Vector3 rayEndPos = rayStartPos + rayDir.normalized * rayLenght;
            Debug.DrawLine(rayStartPos, rayEndPos, Color.magenta, 2);
            if (hit)
                Debug.DrawLine(rayStartPos, groundHit.point, Color.red, 2);
        }
        return hit;
    }

    #region Lerp Data

    LerpData movementLerp;
    LerpData rotationLerp;
    #endregion
    #region speedchangers
    public void ChangeMovementSpeedTowards(float target, float speed) {
        SetMovementSpeed(Mathf.MoveTowards(MovementSpeed, target, Time.deltaTime * speed));
    }

    public void LerpMovementSpeedTowards(float target, float time, float initialSpeed) {
        if (movementLerp == null)
            movementLerp = new LerpData(this, LerpData.LerpType.MovementSpeed, target, time, initialSpeed);
        else
            movementLerp.AssignData(target, time, initialSpeed);
    }

    public void ChangeRotationSpeedTowards(float target, float speed) {
        SetRotationSpeed(Mathf.MoveTowards(RotationSpeed, target, Time.deltaTime * speed));
    }

    public void LerpRotationSpeedTowards(float target, float time, float initialSpeed) {
        if (rotationLerp == null)
            rotationLerp = new LerpData(this, LerpData.LerpType.RotationSpeed, target, time, initialSpeed);
        else
            rotationLerp.AssignData(target, time, initialSpeed);
    }

    public float MovementSpeed {
        get {
            return _movementSpeed;
        }
    }
    public float RotationSpeed {
        get {
            return _rotationSpeed;
        }
    }

    public void SetMovementType(MovementType type = MovementType.Translate) {
        movementType = type;
        switch (type) {
            case MovementType.Translate:
            case MovementType.Translate_Simple:
                SetTranslateActive();
                break;
            case MovementType.NavmeshAgent:
                SetNavmeshAgentActive();
                break;
            case MovementType.CharacterController:
                SetCharacterControllerActive();
                break;
            case MovementType.None:
                DisableMovementTypes();
                break;
            case MovementType.Rigidbody_LookObstruction:
                DisableMovementTypes();
                break;
        }
        if (Dravelin_Network.IsHost == false) {
            if (agent != null && agent.enabled) {
                agent.TurnOffSafe();
            }
            if (characterController != null) {
                characterController.enabled = false;
            }
        }
    }

    private void DisableMovementTypes() {
        if (Dravelin_Network.IsHost == false)
            return;

        if (characterController != null) {
            yVelocity = 0;
            characterController.enabled = false;
        }
        if (agent != null) {
            agent.TurnOffSafe();
        }
    }
    private void SetCharacterControllerActive() {
        if (Dravelin_Network.IsHost == false)
            return;

        if (characterController != null) {
            yVelocity = 0;
            characterController.enabled = true;
        }
        if (agent != null) {
            agent.TurnOffSafe();
        }
        if (model != null)
            model.localEulerAngles = Vector3.zero;

    }
    private void SetNavmeshAgentActive() {
        if (Dravelin_Network.IsHost == false)
            return;

        if (characterController != null) {
            characterController.enabled = false;
        }
        if (agent != null)
            agent.TurnOnSafe();
    }
    private void SetTranslateActive() {
        if (Dravelin_Network.IsHost == false)
            return;

        if (characterController != null) {
            characterController.enabled = false;
        }
        if (agent != null) {
            agent.TurnOffSafe();
        }
    }
    #endregion
    #region animations
    public Vector3 GetMovementDelta(bool useFallBack) {
        if (useFallBack) {
            if (lastMovementDelta != Vector3.zero)
                return lastMovementDelta;
        }
        return transform.localPosition - previousPosition;
    }
    public bool UsesControllerParameter => controllerParameter != null;


    #endregion


    public void SetMovementSpeed(float value, bool resetLerp = true) {
        if (UsesControllerParameter) {
            controllerParameter.ApplyParameter(AnimationParameterController.AnimationParamData.ID.MOVEMENT, value);
        }
        _movementSpeed = value;
        if (resetLerp)
            movementLerp = null;
    }
    public void SetRotationSpeed(float value, bool resetLerp = true) {
        _rotationSpeed = value;
        if (resetLerp)
            rotationLerp = null;
    }
    #region Movement
    void Move_RigidForward(Transform self, float movementSpeed, Rigidbody rigid) {
        if (self == null)
            return;
        Vector3 movement = self.forward * movementSpeed;
        Vector3 targetPosition = rigid.position + movement * Time.deltaTime;

        if (stayUnderneathWater && targetPosition.y > -0.1f) {
            targetPosition.y = -0.1f;

        }
        rigid.MovePosition(targetPosition);
    }
    public void MoveLook_Rigid(Transform self, Vector3 position, float movementSpeed, float rotationSpeed, Rigidbody rigid) {
        if (self == null)
            return;
        Move_RigidForward(self, movementSpeed, rigid);
        Look(self, position, rotationSpeed);
    }
    #region Translate
    public void Move_Translate(Transform self, Vector3 position, float movementSpeed) {
        if (self == null)
            return;
        self.position = Vector3.MoveTowards(self.position, position, Time.deltaTime * movementSpeed);
    }
    public void MoveForward_Translate(Transform self, float movementSpeed) {
        if (self == null)
            return;
        self.position += self.forward * Time.deltaTime * movementSpeed;
    }
    public void MoveLook_Translate(Transform self, Vector3 position, float movementSpeed, float rotateSpeed) {
        if (self == null)
            return;
        MoveForward_Translate(self, movementSpeed);
        Look(self, position, rotateSpeed);
    }

    #endregion
    public void MoveLookObstruction_Translate(Transform self, Vector3 position, float movementSpeed, float rotationSpeed) {
        if (self == null)
            return;

        if (customHitInfo == null)
            customHitInfo = new CustomRayHitInfo(self, rayLengthSide, rayCooldown);

        if (customHitInfo.lastUpdateTimeStamp == 0 || Time.time - customHitInfo.lastUpdateTimeStamp >= rayCooldown) {
            Vector3 rayStart = self.position - self.forward * rayStartOffset;
            Vector3 halfExtents = new Vector3(frontCollisionSize / 2, frontCollisionSize / 2, frontCollisionSize / 2);
            customHitInfo.hitFront = Physics.BoxCast(rayStart, halfExtents, self.forward, out customHitInfo.forward.hit, Quaternion.identity, rayLengthFront, obstructionLayer);
            customHitInfo.left.ray = new Ray(rayStart, (self.forward - self.right * 0.5f));
            customHitInfo.right.ray = new Ray(rayStart, (self.forward + self.right * 0.5f));


            customHitInfo.hitLeft = customHitInfo.left.DoRay(obstructionLayer);
            customHitInfo.hitRight = customHitInfo.right.DoRay(obstructionLayer);
            if (customHitInfo.hitFront == false) {
                customHitInfo.ResetBoolHits(false);
            }
            customHitInfo.lastUpdateTimeStamp = Time.time;
        }
        if (debug) {
            customHitInfo.left.DebugRay();
            customHitInfo.right.DebugRay();
            customHitInfo.up.DebugRay();
            customHitInfo.down.DebugRay();
        }
        if (customHitInfo.hitLeft) {
            self.Rotate(self.up, Time.deltaTime * avoidCollisionRotationSpeed.GetValueFromNormalized(customHitInfo.left.HitNormalDistance()), Space.World);
        }
        else if (customHitInfo.hitRight) {
            self.Rotate(self.up, -Time.deltaTime * avoidCollisionRotationSpeed.GetValueFromNormalized(customHitInfo.right.HitNormalDistance()), Space.World);
        }
        if (customHitInfo.hitFront) {
            int turnDir = turnUpFronCollision ? -1 : 1;
            self.Rotate(self.right, Time.deltaTime * avoidCollisionSpeedFront.GetValueFromNormalized(customHitInfo.forward.HitNormalDistance(rayLengthFront)) * turnDir, Space.World);
        }
        else if (customHitInfo.hitFront == false && customHitInfo.hitRight == false && customHitInfo.hitLeft == false) {
            MoveLook_Translate(self, position, movementSpeed, rotationSpeed);
            return;
        }

        MoveForward_Translate(self, movementSpeed);
    }
    public void MoveLookObstruction_RigidBodyMove(Transform self, Vector3 position, float movementSpeed, float rotationSpeed, Rigidbody rigid) {
        if (self == null)
            return;

        if (customHitInfo == null)
            customHitInfo = new CustomRayHitInfo(self, rayLengthSide, rayCooldown);

        if (customHitInfo.lastUpdateTimeStamp == 0 || Time.time - customHitInfo.lastUpdateTimeStamp >= rayCooldown) {
            Vector3 rayStart = self.position - self.forward * rayStartOffset;
            Vector3 halfExtents = new Vector3(frontCollisionSize / 2, frontCollisionSize / 2, frontCollisionSize / 2);
            customHitInfo.hitFront = Physics.BoxCast(rayStart, halfExtents, self.forward, out customHitInfo.forward.hit, Quaternion.identity, rayLengthFront, obstructionLayer);
            customHitInfo.left.ray = new Ray(rayStart, (self.forward - self.right * 0.5f));
            customHitInfo.right.ray = new Ray(rayStart, (self.forward + self.right * 0.5f));

            customHitInfo.hitLeft = customHitInfo.left.DoRay(obstructionLayer);
            customHitInfo.hitRight = customHitInfo.right.DoRay(obstructionLayer);
            if (customHitInfo.hitFront == false) {
                customHitInfo.ResetBoolHits(false);
            }
            customHitInfo.lastUpdateTimeStamp = Time.time;
        }

        if (debug) {
            customHitInfo.left.DebugRay();
            customHitInfo.right.DebugRay();
            customHitInfo.up.DebugRay();
            customHitInfo.down.DebugRay();
        }
        if (customHitInfo.hitLeft) {
            self.Rotate(self.up, Time.deltaTime * avoidCollisionRotationSpeed.GetValueFromNormalized(customHitInfo.left.HitNormalDistance()), Space.World);
        }
        else if (customHitInfo.hitRight) {
            self.Rotate(self.up, -Time.deltaTime * avoidCollisionRotationSpeed.GetValueFromNormalized(customHitInfo.right.HitNormalDistance()), Space.World);
        }
        if (customHitInfo.hitFront) {
            int turnDir = turnUpFronCollision ? -1 : 1;

            self.Rotate(self.right, Time.deltaTime * avoidCollisionSpeedFront.GetValueFromNormalized(customHitInfo.forward.HitNormalDistance(rayLengthFront)) * turnDir, Space.World);
        }
        else if (customHitInfo.hitFront == false && customHitInfo.hitRight == false && customHitInfo.hitLeft == false) {
            MoveLook_Rigid(self, position, movementSpeed, rotationSpeed, rigid);
            return;
        }
        Move_RigidForward(self, movementSpeed, rigid);
    }
    public void MoveLookObstruction_CharacterController(Transform self, Vector3 direction, float movementSpeed, float rotationSpeed) {
        if (self == null)
            return;

        Vector3 rayStart = self.position - self.forward * rayStartOffset + self.up * rayStartYOffset;
        RaycastHit hit;

        Vector3 leftTarget = self.position + self.forward - self.right * 0.5f;
        Vector3 rightTarget = self.position + self.forward + self.right * 0.5f;
        bool hitLeft = Physics.Raycast(rayStart, leftTarget - self.position, out hit, rayLengthSide, obstructionLayer);
        float leftSpeed = 1 - Mathf.Clamp01((hit.distance / rayLengthSide));
        bool hitRight = Physics.Raycast(rayStart, rightTarget - self.position, out hit, rayLengthSide, obstructionLayer);
        float rightSpeed = 1 - Mathf.Clamp01((hit.distance / rayLengthSide));

        if (debug) {
            Debug.DrawLine(rayStart, rayStart + (leftTarget - self.position) * rayLengthSide, hitLeft ? Color.red : Color.green);
            Debug.DrawLine(rayStart, rayStart + (rightTarget - self.position) * rayLengthSide, hitRight ? Color.red : Color.green);
        }
        if (hitLeft) {
            self.Rotate(self.up, Time.deltaTime * avoidCollisionRotationSpeed.GetValueFromNormalized(leftSpeed));
        }
        else if (hitRight) {
            self.Rotate(self.up, -Time.deltaTime * avoidCollisionRotationSpeed.GetValueFromNormalized(rightSpeed));
        }

        if (!(hitRight || hitLeft)) {
            MoveDirection_CharacterController(direction, movementSpeed);
            return;
        }
        MoveDirection_CharacterController(self.forward, movementSpeed);

    }
    public void Look(Transform self, Vector3 position, float rotateSpeed) {
        if (self == null)
            return;

        Vector3 direction = (position - self.position).normalized;
        if (rotateFasterCloserToTarget) {
            float dist = Vector3.Distance(position, self.position);
            float aimAngle = Vector3.Angle(self.forward, direction);
            if (dist <= rotateFasterRange && aimAngle > 75) {
                SetRotationSpeed(RotationSpeed + Time.deltaTime * 3);
            }
            else {
                SetRotationSpeed(Mathf.Lerp(rotateSpeed, defaultRotationSpeed, Time.deltaTime * 3));
            }
        }
        LookDirection(self, direction, rotateSpeed);
    }
    public void LookDirection(Transform self, Vector3 direction, float rotateSpeed) {
        if (direction != Vector3.zero) {
            float wtf = self.rotation.eulerAngles.z;
            self.rotation = Quaternion.Slerp(self.rotation, Quaternion.LookRotation(direction), Time.deltaTime * rotateSpeed);
            self.rotation = Quaternion.Euler(self.rotation.eulerAngles.x, self.rotation.eulerAngles.y, wtf);
        }
    }
    public void LookDirection(Vector3 direction, float rotateSpeed) {
        LookDirection(model, direction, rotateSpeed);
    }
    public void MoveDirection_CharacterController(Vector3 direction, float movementSpeed) {
        direction = direction.normalized;
        Vector3 targetDirection = direction;
        if (characterController != null)
            characterController.Move(targetDirection * movementSpeed * Time.deltaTime);

        if (model == null) {
            Debug.LogError("Can't rotate model on charactercontroller, please attach a model to AI_Movement script on " + gameObject);
            return;
        }
        Quaternion LookDir = Quaternion.LookRotation(direction);
        if (model != null) {
            model.rotation = Quaternion.Lerp(model.rotation, LookDir, Time.deltaTime * RotationSpeed);
        }
    }
    #endregion
    #region NavMesh



    #region Navmesh checks
    public bool IsValidNavmeshPath(Network_Player player, bool snapToClosestNavmesh = false) {
        Vector3 feetPosition = player.FeetPosition;
        if (snapToClosestNavmesh || player.PersonController.controller.isGrounded == false) {
            Vector3 point = feetPosition.GetClosestPointOnNavMesh();
            if (point == feetPosition)
                return false;
            return IsValidNavmeshPath(point);
        }
        else {
            return IsValidNavmeshPath(player.FeetPosition.GetClosestPointOnNavMesh());
        }
    }
    public bool IsValidNavmeshPath(Vector3 destination) {
        if (agent == null)
            return false;
        if (agent.isOnNavMesh && agent.enabled && agent.CalculatePath(destination, fakePath) && fakePath.status == NavMeshPathStatus.PathComplete) {
            return true;
        }
        return false;
    }
    #endregion
    public bool MoveLook_Navmesh(Vector3 position, float movementSpeed) {
        if (agent == null) {
            Debug.Log("Can't use MoveLook_Navmesh because agent is null", gameObject);
            return false;
        }
        if (!agent.enabled || !agent.isOnNavMesh)
            return false;

        agent.updateRotation = false;
        agent.speed = movementSpeed;

        if (agent.destination != position) {
            agent.ResumeSafe();
            agent.SetDestination(position);
        }
        if (model == null) {
            Debug.LogError("Can't rotate model on navmesh, please attach a model to AI_Movement script on " + gameObject);
        }
        else {
            Vector3 LookDir = GetMovementDelta(false).normalized;
            if (LookDir != Vector3.zero) {
                Quaternion rot = Quaternion.LookRotation(LookDir);
                model.rotation = Quaternion.Lerp(model.rotation, rot, Time.deltaTime * RotationSpeed);
            }
        }
        return agent.pathStatus == NavMeshPathStatus.PathComplete;
    }
    #endregion

    #region OldCodeNeedsRework
    int lastValidGoldenIndex = -1;

    public void GoldenRuleMovement(Vector3 target, Rigidbody rigid, float movementSpeed) {
        Vector3 direction = target - position;

        Vector3 final_Direction = direction.normalized * settings.targetWeight;
        bool isColliding = IsHeadingForCollision(out RaycastHit hit);
        if (isColliding) {
            Vector3 avoidDir = ObstacleRays();
            if (debug)
                Debug.DrawRay(GoldenRuleRayPos(), avoidDir.normalized * settings.collisionAvoidDst, Color.green, 1f);
            final_Direction += avoidDir.normalized * settings.avoidCollisionWeight;
        }
        else
            lastValidGoldenIndex = -1;

        if (settings.lerpRotation) {
            rigid.transform.rotation = Quaternion.Lerp(rigid.rotation, Quaternion.LookRotation(final_Direction),
           Time.deltaTime * settings.rotationSpeed);
        }
        else {
            rigid.transform.rotation = Quaternion.RotateTowards(rigid.rotation, Quaternion.LookRotation(final_Direction), Time.deltaTime * settings.rotationSpeed);
        }
        Vector3 targetPosition = rigid.position + (rigid.transform.forward * movementSpeed * Time.deltaTime);


        if (isColliding && hit.collider != null) {
            float targetPositionDistance = Vector3.Distance(rigid.position, targetPosition);
            float hitDistance = Vector3.Distance(transform.position, hit.point);
            if (targetPositionDistance > hitDistance) {
                targetPosition = rigid.position + (rigid.transform.forward * hitDistance * Time.deltaTime);
            }
        }


        if (targetPosition.y > settings.surfaceHeightLevel) {
            targetPosition.y = settings.surfaceHeightLevel;
        }
        rigid.MovePosition(targetPosition);

        position = rigid.position;
        forward = rigid.transform.forward;
    }


    Vector3 GoldenRuleRayPos() {
        return transform.position + transform.forward * settings.rayOffset;
    }

    bool IsHeadingForCollision(out RaycastHit hit) {
        Vector3 downTest = GoldenRuleRayPos() + forward * settings.avoidSurfaceDistance;
        if (downTest.y >= settings.surfaceHeightLevel) {
            hit = new RaycastHit();
            return true;
        }

        if (Physics.SphereCast(GoldenRuleRayPos(), settings.boundsRadius, forward, out hit, settings.collisionAvoidDst, settings.obstacleMask)) {
            return true;
        }
        return false;
    }
    Vector3 ObstacleRays() {
        Vector3[] rayDirections = BoidHelper.directions;

        if (lastValidGoldenIndex != -1) {
            Vector3 dir = transform.TransformDirection(rayDirections[lastValidGoldenIndex]);
            Ray ray = new Ray(GoldenRuleRayPos(), dir);
            Vector3 downTest = ray.origin + dir * settings.avoidSurfaceDistance;
            if (downTest.y <= settings.surfaceHeightLevel) {
                if (!Physics.SphereCast(ray, settings.boundsRadius,
                settings.collisionAvoidDst, settings.obstacleMask)) {
                    return dir;
                }
            }
        }
        for (int i = 0; i < rayDirections.Length; i++) {
            Vector3 dir = transform.TransformDirection(rayDirections[i]);
            Ray ray = new Ray(GoldenRuleRayPos(), dir);
            Vector3 downTest = ray.origin + dir * settings.avoidSurfaceDistance;


            if (downTest.y <= settings.surfaceHeightLevel) {
                if (debug)
                    Debug.DrawRay(ray.origin, ray.direction.normalized * settings.collisionAvoidDst, Color.red, 1f);

                if (!Physics.SphereCast(ray, settings.boundsRadius,
                settings.collisionAvoidDst, settings.obstacleMask)) {
                    lastValidGoldenIndex = i;
                    return dir;
                }
            }

        }

        return -forward;
    }
    #endregion

    #region Lerp Functions


    private void HandleLerpData(float time) {
        if (movementLerp != null && !movementLerp.IsDone) {
            movementLerp.HandleLerp();
        }
        if (rotationLerp != null && !rotationLerp.IsDone) {
            rotationLerp.HandleLerp();
        }
    }

    #endregion


    #region LerpData

    private class LerpData {
        public enum LerpType {
            RotationSpeed, MovementSpeed
        }
        AI_Movement movement;
        LerpType lerpType;
        float targetSpeed;
        float lerpDuration;
        float lerpStartTime;
        public LerpData(AI_Movement movement, LerpType lerpType, float targetSpeed, float lerpDuration, float startSpeed) {
            this.movement = movement;
            this.lerpType = lerpType;
            this.AssignData(targetSpeed, lerpDuration, startSpeed);
        }
        public void AssignData(float targetSpeed, float lerpDuration, float startSpeed) {
            this.targetSpeed = targetSpeed;
            this.lerpDuration = lerpDuration;
            lerpStartTime = Time.time;
            switch (Type) {
                case LerpType.MovementSpeed:
                    if (movement.MovementSpeed != startSpeed)
                        AssignSpeedValueToMovement(startSpeed);
                    break;
                case LerpType.RotationSpeed:
                    if (movement.RotationSpeed != startSpeed)
                        AssignSpeedValueToMovement(startSpeed);
                    break;
            }
        }
        public bool IsDone => Time.time - lerpStartTime >= lerpDuration;
        public LerpType Type {
            get {
                return lerpType;
            }
        }

        public void HandleLerp() {
            float speed = Mathf.Lerp(GetCurrentSpeed(), targetSpeed, Mathf.Clamp01((Time.time - lerpStartTime) / lerpDuration));
            AssignSpeedValueToMovement(speed);
        }

        private void AssignSpeedValueToMovement(float value) {
            switch (lerpType) {
                case LerpType.RotationSpeed:
                    movement.SetRotationSpeed(value, false);
                    break;
                case LerpType.MovementSpeed:
                    movement.SetMovementSpeed(value, false);
                    break;
            }
        }
        private float GetCurrentSpeed() {
            switch (Type) {
                case LerpType.RotationSpeed:
                    return movement.RotationSpeed;
                case LerpType.MovementSpeed:
                    return movement.MovementSpeed;
            }
            return 0;
        }
    }
    #endregion
}
