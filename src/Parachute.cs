/*
 * Carries a copy of the rocket's head down under a parachute. It pushes down once, sways on a
 * curve, and adds an upward float force each physics step. Update ends the descent on the in-game
 * planet once the rocket has reached its parachute point, or near the ground otherwise. Land then
 * freezes the chute, drops the capsule with its own physics and, after timed delays, unloads the
 * UI and starts spawning people. The m_landed flag makes Land run once and stops all later
 * updates.
 */
using UnityEngine;
using System.Collections;

public class Parachute : MonoBehaviour
{ 
    // -----------------------------------------------------

    // Public properties

    // -----------------------------------------------------

    public      float               m_floatForce = 8.5f;
    public      AnimationCurve      m_rotateCurve;
    public      float               m_rotateMultiplier;
    public      float               m_rotateTime;
    public      Animation           m_animator;
    public      Transform           m_enginePos;
    public      float               m_distanceToPlanetForLanding = 66;

   

    // -----------------------------------------------------

    // Private properties

    // -----------------------------------------------------

    private     Rigidbody           m_rb;
    private     float               m_wind;
    private     bool                m_landed;
    private     AudioSource         m_audioSource;
    private     GameObject          m_capsule;
    private     PeopleSpawner       m_spawner;

    public      GameObject          m_shadowPrefab;
    private     GameObject          m_shadow;
    public      ParticleSystem      m_landParticle;

    // -----------------------------------------------------

    // Private methods

    // -----------------------------------------------------

    private void Start()
    {
        m_audioSource = GetComponent<AudioSource>();
        m_rb = GetComponent<Rigidbody>();

        // Push the parachute down at start
        m_rb.AddForce(Vector3.down * 5f, ForceMode.Impulse);

        // Do wind
        m_wind = 0;

        // start rotate
        StartCoroutine(RotateSequence());

        // Instantiate the model at the position of the engine + a slight offset
        m_capsule = Instantiate(Rocket.Instance.EngineTop.m_topModel.gameObject, Vector3.zero, Quaternion.identity);
        // The copy needs EngineTop's current head model to exist; it is fitted to m_enginePos,
        // turned -90 degrees on x and scaled to 1.1.
        m_capsule.transform.parent = m_enginePos;
        m_capsule.transform.localEulerAngles = new Vector3(-90, 0 ,0);
        m_capsule.transform.localPosition = Vector3.zero;
        m_capsule.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

        // The spawner lives on the capsule and is started by Spawn after landing.
        m_spawner = m_capsule.AddComponent<PeopleSpawner>();
        m_shadow = Instantiate(m_shadowPrefab, transform.position, Quaternion.identity);
    }

   

    private IEnumerator RotateSequence()
    {
        float timer = 0;
        while (true)
        {
            while (timer < 1)
            {
                Vector3 rot = transform.localEulerAngles;
                // One pass runs the curve over m_rotateTime seconds, scaled by m_rotateMultiplier,
                // then restarts from zero so the sway repeats.
                rot.z = m_rotateCurve.Evaluate(timer) * m_rotateMultiplier;
                transform.localEulerAngles = rot;
                timer += Time.deltaTime / m_rotateTime;
                yield return null;
            }
            timer = 0;
        }
    }


    void Update()
    {
        if (m_landed)
        {
            return;
        }


        // The shadow tracks the chute's x and z just above the ground.
        m_shadow.transform.position = new Vector3(transform.position.x, 0.03f, transform.position.z);
        if (Rocket.Instance.HasReachedMarsParachutePosition)
        {
            float distance = (transform.position - IngamePlanet.Instance.transform.position).magnitude;
            // Being closer than m_distanceToPlanetForLanding (66 by default) to the planet counts
            // as a planet landing; the return keeps the ground check from also running.
            if (distance < m_distanceToPlanetForLanding)
            {
                GameManager.Instance.SetEndReason(GameManager.EndSituation.LandedOnPlanet);
                Land();
                return;
            }
        }
        // Set before Land, which reads it to choose the buttons.
        if (transform.position.y < 3)
        {
            IngamePlanet.Instance.LandedOnEarth = true;
            Land();
        }
    }

    private void Land()
    {
        // Kinematic stops the chute moving, and m_landed stops Update and FixedUpdate from acting
        // again.
        m_rb.isKinematic = true;
        m_landed = true;
        m_animator.Play();
        m_audioSource.Stop();

        // capsule from head
        m_capsule.transform.parent = null;
        // Detached and given its own Rigidbody and BoxCollider, the capsule falls under physics.
        m_capsule.AddComponent<Rigidbody>();
        BoxCollider col = m_capsule.AddComponent<BoxCollider>();
        col.center = new Vector3(0, 0, 0.29f);
        col.size = new Vector3(0.6f, 0.6f, 1f);
         
        AchievementManager.Instance.OnParachuteLand();

        if (!IngamePlanet.Instance.LandedOnEarth)
            IngameUIManager.Instance.ShowButtonsOnPlanetAfterLanding();

        if (m_landParticle != null)
            m_landParticle.Stop();
        

        StartCoroutine(Spawn());
        
    }

    

    private IEnumerator Spawn()
    {
        // Two seconds after touchdown the UI slides out; one second later the spawner starts.
        yield return new WaitForSeconds(2);

        // slide out the UI elements include message everything
        IngameUIManager.Instance.MainPage.DoUnload();
        yield return new WaitForSeconds(1f);
        m_spawner.StartSpawn();
    }

    void FixedUpdate()
    {
        if (m_landed)
        {
            return;
        }

        // Applied each physics step as a continuous force: 8.5 up by default, with the wind as its
        // x, which Start sets to 0.
        Vector3 force = Vector3.up * m_floatForce;
        force.x = m_wind;
        m_rb.AddForce(force);
    }
}
