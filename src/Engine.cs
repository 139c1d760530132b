/*
 * Drives one rocket engine from setup to removal. Initialize builds a hidden highlight copy of the
 * fuel mesh, a hidden trail at the engine's bottom, and collapsed panels. StartSequence shrinks
 * the scaleable part along a shared curve over m_scaleTime, exposing Scale and BoostAmount while
 * it runs, and raises OnEngineBurntOut at the end. Explode detaches the engine, stops shrinking
 * and launches a physics fall; Use instead drops it with random drift. Falling below y -0.1
 * destroys it, through ExplodeSequence after an explosion and through Update otherwise.
 */
using System;
using System.Collections;
using UnityEngine;

public class Engine : MonoBehaviour
{
    /// <summary>
    /// Raised once per engine when its scale sequence completes; nothing raises it if StopScale
    /// ends the sequence first.
    /// </summary>
    public static Action OnEngineBurntOut;

    public Transform m_scaleable;
    public Renderer m_scaleRenderer;
    public GameObject m_attachPiece;

    public float m_scaleTime;

    public GameObject[] m_panelPieces;
    public Material m_perfectMaterial;

    MeshRenderer[] MeshRenderers;

    public float Scale { get; private set; }

    public float BoostAmount { get; private set; }

    public float ThrusterScale = 1;

    bool m_used;
    bool m_exploded;

    Coroutine m_scaleRoutine;

    public float m_height;
    public float m_boost = 150;
    Material m_engineMaterial;
    GameObject m_perfectObj;

    public GameObject m_blownOutTrailPrefab;
    private GameObject m_blownOutTrail;

    Animation m_animator;
    public Animation m_panelAnimator;

    void Awake()
    {
        MeshRenderers = GetComponentsInChildren<MeshRenderer>();
    }

    public void Initialize(int engineIndex)
    {
        Scale = 1;

        m_height = m_scaleRenderer.bounds.extents.y * 2;

        // Make Highlighter
        m_perfectObj = Instantiate(m_scaleRenderer.gameObject, m_scaleRenderer.transform.position, m_scaleRenderer.transform.rotation);
        m_perfectObj.transform.parent = this.transform;

        // Normal size
        Vector3 scale = m_perfectObj.transform.localScale;
        // The highlight copy is 1.5 percent wider in x and y and a tenth as long in z, or a fifth
        // as long for engine index 10 and up.
        scale.x *= 1.015f;
        scale.y *= 1.015f;

        float lengthMultiplier = 1f;
        if (engineIndex >= 10)
        {
            lengthMultiplier = 2f;
        }
        scale.z *= 0.1f;
        scale.z *= lengthMultiplier;

        m_perfectObj.transform.localScale = scale;

        m_perfectObj.GetComponent<Renderer>().material = m_perfectMaterial;
        m_perfectObj.SetActive(false);

        // Trail prefab
        m_blownOutTrail = Instantiate(m_blownOutTrailPrefab.gameObject, GetBoundsBottomPosition(), Quaternion.identity);
        m_blownOutTrail.transform.parent = this.transform;
        m_blownOutTrail.SetActive(false);

        // Animator
        m_animator = GetComponentInChildren<Animation>();

        if (m_panelAnimator != null)
        {
            scale = new Vector3(0, 1, 1);
            // A zero x scale hides the panels until their animation plays.
            m_panelAnimator.transform.localScale = scale;
        }
    }

    public void OnLaunch()
    {
        // Without a child Animation the panels do not open either, because the early return skips
        // both coroutines.
        if (m_animator == null)
        {
            return;
        }

        StartCoroutine(UpdateSpeed());

        if (m_panelAnimator != null)
        {
            StartCoroutine(OpenPanels());
        }
    }

    public void SetMaterial(CustomizationItem item, Color eColor)
    {
        Renderer renderer = m_scaleRenderer;
        // Assigning through material gives this renderer its own instance, so the colour change
        // leaves the shared item material alone.
        renderer.material = item.Material;

        renderer.material.color = eColor;

        if (m_attachPiece != null)
        {
            renderer = m_attachPiece.GetComponent<Renderer>();
            renderer.material = item.Material;
            renderer.material.color = item.AttachColor;
        }

        if (m_panelPieces != null)
        {
            for (int i = 0; i < m_panelPieces.Length; i++)
            {
                renderer = m_panelPieces[i].GetComponent<Renderer>();
                Material[] materials = renderer.materials;
                // Every panel renderer needs a slot 3. Each gets its own copy of the item material
                // so its colour stays separate, and the array must be assigned back for the change
                // to apply.
                materials[3] = new Material(item.Material);
                materials[3].color = eColor;
                renderer.materials = materials;
            }
        }
    }

    public void StartSequence(float pauseTime = 0)
    {
        m_scaleRoutine = StartCoroutine(ScaleSequence(pauseTime));
    }

    IEnumerator ScaleSequence(float pauseTime = 0)
    {
        m_perfectObj.SetActive(true);

        yield return new WaitForSeconds(pauseTime);

        RocketEffects.Instance.StartBasicFlameScale(m_scaleTime);

        float time = 0;

        // time runs from 0 to 1 over m_scaleTime seconds, so 2 s at 60 fps is about 120 frames. A
        // boost-curve value of 0.5 with the default m_boost of 150 gives a BoostAmount of 75.
        while (time < 1)
        {
            Vector3 scale = m_scaleable.localScale;
            Scale = 1 - Rocket.Instance.ScaleCurve.Evaluate(time);
            scale.z = Scale;
            m_scaleable.localScale = scale;

            BoostAmount = Rocket.Instance.BoostCurve.Evaluate(time) * m_boost;

            time += Time.deltaTime / m_scaleTime;

            yield return null;
        }

        if (OnEngineBurntOut != null)
            OnEngineBurntOut();

        m_scaleable.gameObject.SetActive(false);
    }

    IEnumerator UpdateSpeed()
    {
        float fadeTime = 3;
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime / fadeTime;
            foreach (AnimationState item in m_animator)
            {
                // Ramps every animation state's speed from 0 to 0.5 over three seconds.
                item.speed = Mathf.Lerp(0, 0.5f, timer);
            }

            yield return null;
        }
    }

    IEnumerator OpenPanels()
    {
        foreach (AnimationState item in m_panelAnimator)
        {
            // Speed is set before Play and stays on the states, so the panels open at a fifth of
            // normal speed three seconds after launch.
            item.speed = 0.2f;
        }

        yield return new WaitForSeconds(3f);

        m_panelAnimator.Play();
    }

    public void Explode()
    {
        // From here ExplodeSequence handles the fall, so Update must not explode it a second time.
        m_exploded = true;
        RocketEffects.Instance.GenerateEngineExplosion(transform.position);

        transform.parent = null;

        StopScale();

        // Deactive perfect object
        if (m_perfectObj)
            m_perfectObj.SetActive(false);

        // Enable trail
        m_blownOutTrail.SetActive(true);

        // Start explode sequence
        StartCoroutine(ExplodeSequence());

        // Rotate engine towards Y forward
        transform.rotation = Quaternion.LookRotation(Rocket.Instance.transform.forward, Vector3.up);
    }

    IEnumerator ExplodeSequence()
    {
        Rigidbody RB = gameObject.AddComponent<Rigidbody>();

        // Pushes up to 100 either way along the engine's forward, after turning it 90 degrees
        // about y.
        float randForceForward = UnityEngine.Random.Range(-100f, 100f);

        Vector3 rot = transform.localEulerAngles;
        rot.y += 90;
        transform.localEulerAngles = rot;

        Vector3 force = transform.forward * randForceForward;
        RB.AddForce(force * 10, ForceMode.Acceleration);

        while (true)
        {
            if (transform.position.y < -0.1f)
            {
                RocketEffects.Instance.GenerateGenericExplosion(transform.position);
                m_blownOutTrail.transform.parent = null;
                Destroy(gameObject);
            }

            transform.rotation = Quaternion.LookRotation(RB.velocity);
            // Points the engine along its velocity, then tips it 90 degrees about its local x
            // axis.
            transform.Rotate(Vector3.right, 90);
            yield return null;
        }
    }

    public void StopScale()
    {
        if (m_scaleRoutine != null)
        {
            StopCoroutine(m_scaleRoutine);
        }
    }

    public void Use()
    {
        // This guard keeps a second call from adding another Rigidbody.
        if (m_used)
            return;

        m_used = true;

        Rigidbody R = transform.gameObject.AddComponent<Rigidbody>();
        R.mass = 1;
        R.interpolation = RigidbodyInterpolation.Interpolate;

        float maxVelocity = 2;
        float maxAngularVelocity = 2;
        // Random horizontal drift of up to 2 each way, plus the rocket's own velocity, so the
        // engine starts out moving with the rocket.
        R.velocity = new Vector3(UnityEngine.Random.Range(-maxVelocity, maxVelocity), 0, UnityEngine.Random.Range(-maxVelocity, maxVelocity));
        R.velocity += Rocket.Instance.RB.velocity;
        R.angularVelocity = new Vector3(UnityEngine.Random.Range(-maxAngularVelocity, maxAngularVelocity), UnityEngine.Random.Range(-maxAngularVelocity, maxAngularVelocity), UnityEngine.Random.Range(-maxAngularVelocity, maxAngularVelocity));

        transform.SetParent(null);
    }

    public Vector3 GetBoundsTopPosition()
    {
        // Starting from a zero-size box at the pivot keeps the pivot inside the bounds even if no
        // renderer counts.
        Bounds bounds = new Bounds(transform.position, Vector3.zero);
        for (int i = 0; i < MeshRenderers.Length; i++)
        {
            ExcludeFromMeshRenderers exclude = MeshRenderers[i].GetComponent<ExcludeFromMeshRenderers>();
            if (exclude == null)
            {
                // Renderers carrying ExcludeFromMeshRenderers are left out of the top measurement
                // only.
                bounds.Encapsulate(MeshRenderers[i].bounds);
            }
        }

        var result = bounds.center;
        result.y += bounds.extents.y;

        return result;
    }

    public Vector3 GetBoundsBottomPosition()
    {
        // Seeds the box with the top point, adds every renderer including excluded ones, and
        // returns the bottom centre. It relies on MeshRenderers being filled in Awake.
        Bounds bounds = new Bounds(GetBoundsTopPosition(), Vector3.zero);
        for (int i = 0; i < MeshRenderers.Length; i++)
        {
            bounds.Encapsulate(MeshRenderers[i].bounds);
        }

        var result = bounds.center;
        result.y -= bounds.extents.y;
        bounds.center = result;

        return bounds.center;
    }

    /// <summary>
    /// Catches engines that fall below y -0.1 without exploding, such as those released by Use;
    /// ExplodeSequence destroys exploded ones instead.
    /// </summary>
    void Update()
    {
        // If fall
        if (!m_exploded && transform.position.y < -0.1f)
        {
            RocketEffects.Instance.GenerateGenericExplosion(transform.position);

            // Remove piece
            Destroy(gameObject);
        }
    }
}
