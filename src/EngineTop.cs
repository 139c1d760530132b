/*
 * Drives the rocket's detachable top stage: it swaps the head model, ramps its animations up after
 * launch, and on explosion flies off under physics with a trail until it drops below ground.
 * Renderers are cached in Awake so that Start can already measure them when it spawns the trail at
 * the bottom of their combined bounds. The trail stays parented and hidden until Explode detaches
 * it and shows it.
 */
using UnityEngine;
using System.Collections;

public class EngineTop : MonoBehaviour
{
    // -----------------------------------------------------

    // Public properties

    // -----------------------------------------------------

    // The position to attach models to.
    public Transform    m_topModelParent;

    // -----------------------------------------------------

    // Private properties

    // -----------------------------------------------------

    private     Animation                 m_animator;
    /// <summary>
    /// Collected once in Awake, so renderers of models added later through ChangeModel are not part
    /// of the bounds.
    /// </summary>
    private     MeshRenderer[]          MeshRenderers;

    // -----------------------------------------------------

    // Private properties

    // -----------------------------------------------------

    // The model that is used as the head.
    [HideInInspector]
    public      GameObject              m_topModel;
    public      GameObject              m_blownOutTrailPrefab;
    private     GameObject              m_blownOutTrail;

    // -----------------------------------------------------

    // Private methods

    // -----------------------------------------------------
    private void Awake()
    {
        MeshRenderers = GetComponentsInChildren<MeshRenderer>();
    }
    private void Start()
    {
        m_animator = GetComponentInChildren<Animation>();
        m_blownOutTrail = Instantiate(m_blownOutTrailPrefab.gameObject, GetBoundsBottomPosition(), Quaternion.identity);
        m_blownOutTrail.transform.parent = transform;
        m_blownOutTrail.SetActive(false);
    }

    // Changes the model of the head.
    public void ChangeModel(GameObject newObj)
    {
        // Only one head exists at a time: the previous instance is destroyed before the new one is
        // made.
        if(m_topModel) { Destroy(m_topModel); }
        GameObject newTopModel = Instantiate(newObj, Vector3.zero, newObj.transform.rotation);
        // Reparenting keeps the prefab's world rotation; only the position is then reset onto the
        // parent's origin.
        newTopModel.transform.parent = m_topModelParent;
        newTopModel.transform.localPosition = Vector3.zero;

        m_topModel = newTopModel;

    }
    public void OnLaunch()
    {
        StartCoroutine(UpdateSpeed());
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void Explode()
    {
        // Detaching first lets the stage move freely once ExplodeSequence adds a Rigidbody.
        transform.parent = null;
        m_blownOutTrail.SetActive(true);
        StartCoroutine(ExplodeSequence());
        RocketEffects.Instance.GenerateEngineExplosion(transform.position);
        transform.rotation = Quaternion.LookRotation(Rocket.Instance.transform.forward, Vector3.up);
    }

    private IEnumerator ExplodeSequence()
    {
        Rigidbody RB = gameObject.AddComponent<Rigidbody>();
        float randForceForward = Random.Range(30f, 80f);

        Vector3 rot = transform.localEulerAngles;

        rot.y += 90;
        transform.localEulerAngles = rot;

        Vector3 force = transform.forward * randForceForward;
        // The force is applied once, as an acceleration of ten times the random 30 to 80 value (50
        // gives 500), along the forward axis after the 90 degree turn about y.
        RB.AddForce(force * 10, ForceMode.Acceleration);
        while(true)
        {
            // Falling below -0.1 ends the flight; the trail is unparented first so it survives the
            // destruction of this object.
            if(transform.position.y < -0.1f)
            {
                RocketEffects.Instance.GenerateGenericExplosion(transform.position);
                m_blownOutTrail.transform.parent = null;
                Destroy(gameObject);
            }
            // Each frame the stage faces its velocity, then tips 90 degrees about x so the model's
            // long axis follows the flight path.
            transform.rotation = Quaternion.LookRotation(RB.velocity);
            transform.Rotate(Vector3.right, 90);
            yield return null;
        }
    }

    private IEnumerator UpdateSpeed()
    {
        float timer = 0;
        float fadeTime = 3;
        while (timer < 1)
        {
            // Speed rises linearly from 0 to 1 over fadeTime seconds; the last step may overshoot
            // 1, but Lerp clamps it.
            timer += Time.deltaTime / fadeTime;
            foreach (AnimationState state in m_animator)
            {
                state.speed = Mathf.Lerp(0, 1, timer);
            }
            yield return null;
        }
    }

    public Vector3 GetBoundsTopPosition()
    {
        Bounds newBounds = new Bounds(transform.position, Vector3.zero);

        for (int i = 0; i < MeshRenderers.Length; i++)
        {
            newBounds.Encapsulate(MeshRenderers[i].bounds);
        }

        Vector3 pos = newBounds.center;
        pos.y += newBounds.extents.y;

        return pos;
    }

    public Vector3 GetBoundsBottomPosition()
    {
        // Starting the box at the top point and growing it over the renderers gives the same union
        // as the top query, so moving the centre down by the extents lands on the lowest y at the
        // centre's x and z; with no renderers, both methods return the transform position.
        Bounds newBounds = new Bounds(GetBoundsTopPosition(), Vector3.zero);

        for (int i = 0; i < MeshRenderers.Length; i++)
        {
            newBounds.Encapsulate(MeshRenderers[i].bounds);
        }

        Vector3 center = newBounds.center;
        center.y -= newBounds.extents.y;

        newBounds.center = center;

        return newBounds.center;
    }
}
