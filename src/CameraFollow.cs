/*
 * Makes the camera follow the rocket. Each physics step sets a move target and a look target
 * according to the game state, then eases position and rotation toward them. Start picks the Earth
 * or Mars offset sets, and ignition and flight use separate sets. Game over frames the score once
 * and the parachute once, and may start a Mars transfer coroutine that takes over the transform.
 * Shake adds random offsets on top of whatever else is moving the camera.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : SingletonBehaviour<CameraFollow>
{
    [System.Serializable]
    public class PlanetAdjustments
    {
        public float LookYOffset;

        public float MoveYOffset;
        public float MoveZOffset;
        public float MoveZMultiplier;
    }

    [Header("Ignition variables")]
    public PlanetAdjustments m_earthAdjust;
    public PlanetAdjustments m_marsAdjust;

    [Header("Flying variables")]
    public PlanetAdjustments m_earthFlyingAdjust;
    public PlanetAdjustments m_marsFlyingAdjust;

    PlanetAdjustments m_adjustments;
    PlanetAdjustments m_adjustmentsFlying;

    public float m_moveDampingX;
    public float m_moveDampingY;
    public float m_moveDampingZ;
    public float m_rotateDamping;

    Vector3 m_moveTarget;
    Vector3 m_lookAtTarget;

    bool m_launched;
    /// <summary>
    /// These flags make each game-over step run only once, so later frames keep easing toward the
    /// targets set that first time.
    /// </summary>
    bool m_ended;
    bool m_parachuted;

    bool m_goingToMars;


    void Start()
    {
        // Prepare adjustments
        if (GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
        {
            m_adjustments = m_earthAdjust;
            m_adjustmentsFlying = m_earthFlyingAdjust;
        }
        else if (GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
        {
            m_adjustments = m_marsAdjust;
            m_adjustmentsFlying = m_marsFlyingAdjust;
        }
    }

    void FixedUpdate()
    {

        /******************** Ignition ********************/
        if (GameManager.State == GameState.Ignition)
        {
            Vector3 rocketPos = Rocket.Instance.GetMiddlePosition();

            m_lookAtTarget = rocketPos;
            m_lookAtTarget.y += m_adjustments.LookYOffset;

            m_moveTarget = rocketPos;
            m_moveTarget.y += m_adjustments.MoveYOffset;
            // Z is absolute, not relative to the rocket, and more engines pull the camera back:
            // offset -20, multiplier 2 and 5 engines give z = -30.
            m_moveTarget.z = m_adjustments.MoveZOffset - Rocket.Instance.Engines.Count * m_adjustments.MoveZMultiplier;
        }

        /******************** Flight ********************/
        else if (GameManager.State == GameState.Flying)
        {
            if (!m_launched)
            {
                m_launched = true;
            }

            Vector3 rocketPos = Rocket.Instance.GetMiddlePosition();

            m_lookAtTarget = rocketPos;
            m_lookAtTarget.y += m_adjustmentsFlying.LookYOffset;

            m_moveTarget = rocketPos;
            m_moveTarget.y += m_adjustmentsFlying.MoveYOffset;
            m_moveTarget.z = m_adjustmentsFlying.MoveZOffset - Rocket.Instance.Engines.Count * m_adjustmentsFlying.MoveZMultiplier;

            // Keeps the camera at z -10 or further back, however few engines there are.
            m_moveTarget.z = Mathf.Clamp(m_moveTarget.z, float.NegativeInfinity, -10);
        }

        /******************** Game over ********************/
        else if (GameManager.State == GameState.GameOver)
        {
            HandleGameOver();
        }

        // Easing is skipped once MoveToMars starts, so it does not fight that coroutine's direct
        // writes to the transform.
        if (!m_goingToMars)
        {
            UpdateRotation();
            UpdatePosition();
        }
    }

    IEnumerator MoveToMars()
    {
        // Setting this first stops HandleGameOver from starting the coroutine again; nothing
        // clears it.
        m_goingToMars = true;
        RocketEffects.Instance.StartTrailReverseScale();

        Vector3 startPos = transform.position;
        Vector3 endPos = IngamePlanet.Instance.CameraNode.position;

        Quaternion startRot = transform.rotation;
        Quaternion endRot = IngamePlanet.Instance.CameraNode.rotation;

        float time = 0;
        float moveTime = 4.0f;

        // time advances by deltaTime over 4, so the SmoothStep-eased move takes about four seconds
        // and ends at or just short of the camera node.
        while (time <= 1.0f)
        {
            float smoothTime = Mathf.SmoothStep(0, 1.0f, time);

            Vector3 pos = Vector3.Lerp(startPos, endPos, smoothTime);
            transform.position = pos;

            Quaternion rot = Quaternion.Lerp(startRot, endRot, smoothTime);
            transform.rotation = rot;

            time += Time.deltaTime / moveTime;

            yield return null;
        }
    }

    void HandleGameOver()
    {
        // This block runs on the first game-over step only. Take a score-to-modifier ratio of 50:
        // look x is 11 and look y is 45, move y is 15 and move z is -170. The clamps keep look x
        // within 0..65, move y at least 3 and move z at most 65.
        if (!m_ended)
        {
            // Set rotation and zoom
            m_lookAtTarget.x = Mathf.Clamp((GameManager.Instance.Score * 0.22f) / Constants.ScoreModifier, 0, 65);
            m_lookAtTarget.y = (GameManager.Instance.Score / Constants.ScoreModifier * 0.8f) + 5;
            m_lookAtTarget.z = 7;

            m_moveTarget.y = (GameManager.Instance.Score * 0.3f) / Constants.ScoreModifier;
            m_moveTarget.y = Mathf.Clamp(m_moveTarget.y, 3, float.PositiveInfinity);
            m_moveTarget.z = -(GameManager.Instance.Score * 3f / Constants.ScoreModifier) - 20;
            m_moveTarget.z = Mathf.Clamp(m_moveTarget.z, float.NegativeInfinity, 65);

            m_ended = true;
        }

        // The move needs the rocket to report that it reached the Mars parachute point, and the
        // flag stops it starting twice.
        if (Rocket.Instance.HasReachedMarsParachutePosition && !m_goingToMars)
        {
            StartCoroutine(MoveToMars());
        }

        if (Rocket.Instance.HasParachuteOpened && !m_parachuted)
        {
            // Sets a fixed framing 150 units back and 40 up, taking the rocket's x only at the
            // moment the parachute opens.
            m_lookAtTarget = Rocket.Instance.transform.position;
            m_lookAtTarget.y = 32;

            m_moveTarget.x = Rocket.Instance.transform.position.x;
            m_moveTarget.y = 40;
            m_moveTarget.z = -150;

            m_parachuted = true;
        }
    }

    void UpdateRotation()
    {
        Quaternion newRot = Quaternion.LookRotation(m_lookAtTarget - transform.position);
        // Keeps the pitch and yaw of the look direction but takes the roll angle, in degrees, from
        // the look target's z.
        Vector3 lookAt = new Vector3(newRot.eulerAngles.x, newRot.eulerAngles.y, m_lookAtTarget.z);
        Quaternion lookAtQuaternion = Quaternion.Euler(lookAt);


        // Slerping by rate times step gives exponential easing, not a fixed-time move; a factor of
        // 1 or more snaps straight to the target.
        transform.rotation = Quaternion.Slerp(transform.rotation, lookAtQuaternion, m_rotateDamping * Time.deltaTime);
    }

    void UpdatePosition()
    {
        Vector3 newPosition = transform.position;

        newPosition.x = Mathf.Lerp(transform.position.x, m_moveTarget.x, m_moveDampingX * Time.deltaTime);
        newPosition.y = Mathf.Lerp(transform.position.y, m_moveTarget.y, m_moveDampingY * Time.deltaTime);
        newPosition.z = Mathf.Lerp(transform.position.z, m_moveTarget.z, m_moveDampingZ * Time.deltaTime);

        transform.position = newPosition;
    }

    public void Shake(float power, float damper, float time)
    {
        StartCoroutine(ShakeCamera(power, damper, time));
    }

    IEnumerator ShakeCamera(float power, float damper, float time)
    {
        float timer = 0;
        float damp = 1;
        while (timer < time)
        {
            timer += Time.deltaTime;
            // Damping compounds every frame: with damper 0.9, the offsets after 10 frames are
            // about 0.35 of power.
            damp *= damper;

            float x = UnityEngine.Random.Range(-power, power) * damp;
            float y = UnityEngine.Random.Range(-power, power) * damp;
            float z = UnityEngine.Random.Range(-power, power) * damp;

            // Offsets accumulate on the local position; when the follow easing runs, it pulls the
            // camera back toward its target.
            transform.localPosition = new Vector3(transform.localPosition.x + x, transform.localPosition.y + y, transform.localPosition.z + z);

            yield return null;
        }
    }
}
