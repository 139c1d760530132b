/*
 * Drives one ring of a two-ring prize spinner through its Rigidbody's spin around z. Either
 * Initialize overload fetches the Rigidbody, starts a slow idle torque and writes labels into the
 * slots, so it must run before Spin, Stop or IsSpinning. Spin adds a random impulse, and
 * IsSpinning reports motion above a small threshold. GetPrizeIndex reads the slot from the z
 * angle, and Stabilize turns the ring to that slot's 45-degree position. SetDim switches full or
 * hole dim overlays depending on which ring this is.
 */
using System.Collections;
using UnityEngine;

public class SpinnerRing : MonoBehaviour
{
    public enum Type
    {
        Top,
        Bottom
    }

    public Type m_type;
    private Rigidbody m_rb;

    public Spinner.State m_afterState;
    public Vector2 m_forceMinMax;
    public float m_idleForce;

    public SpinnerSlot[] m_slots;
    public GameObject m_dimFull;
    public GameObject m_dimHole;

    private Coroutine m_idleRoutine;

    private int m_lastIndex;

    private void Initialize()
    {
        m_rb = GetComponent<Rigidbody>();
        // Unity's default cap on angular velocity is low; raising it lets strong spin impulses
        // take full effect.
        m_rb.maxAngularVelocity = 10000;

        Idle();
    }

    public void Initialize(int[] multipliers)
    {
        Initialize();

        for (int i = 0; i < m_slots.Length; i++)
        {
            // Slot i takes entry i, so the array needs at least one entry per slot; a multiplier
            // of 3 shows as 3X.
            m_slots[i].Initialize(multipliers[i] + "X");
        }
    }

    public void Initialize(Spinner.Prize[] prizes)
    {
        Initialize();

        for (int i = 0; i < m_slots.Length; i++)
        {
            m_slots[i].Initialize(Spinner.FormatNumber(prizes[i].CoinPrize));
        }
    }

    /// <summary>
    /// After 0.1 s, the z angle is set to a random value between 0 and 360, keeping x and y.
    /// </summary>
    public void RandomizeRotation()
    {
        StartCoroutine(RandomizeRotationDelay());
    }

    private IEnumerator RandomizeRotationDelay()
    {
        yield return new WaitForSeconds(0.1f);
        Vector3 euler = transform.eulerAngles;
        transform.rotation = Quaternion.Euler(euler.x, euler.y, Random.Range(0f, 360));
    }

    public void Idle()
    {
        // Stop ends any earlier idle routine first, so only one idle loop adds torque.
        Stop();
        m_idleRoutine = StartCoroutine(IdleRoutine());
    }

    private IEnumerator IdleRoutine()
    {
        while (true)
        {
            // The torque is scaled by frame time every frame, so spin builds at a rate set by
            // m_idleForce rather than by frame rate.
            m_rb.AddTorque(Vector3.forward * m_idleForce * Time.deltaTime, ForceMode.Acceleration);
            yield return null;
        }
    }

    public void Spin()
    {
        float force = Random.Range(m_forceMinMax.x, m_forceMinMax.y);
        m_rb.AddTorque(Vector3.forward * force, ForceMode.Impulse);
    }

    public void Stop()
    {
        if (m_idleRoutine != null)
            StopCoroutine(m_idleRoutine);

        // The idle routine is stopped before zeroing, so nothing adds torque right after the halt.
        m_rb.angularVelocity = new Vector3(0, 0, 0);
    }

    public bool IsSpinning()
    {
        // Unity reports angular velocity in radians per second, so 0.03 rad/s or less counts as
        // stopped.
        return m_rb.angularVelocity.magnitude > 0.03f;
    }

    public int GetPrizeIndex()
    {
        // Adding half a slot centres each 45-degree slot on a multiple of 45. Example: z 30 gives
        // 52.5, and 52.5 / 45 = 1.17 rounds up to 2.
        float val = transform.eulerAngles.z + 22.5f;

        val = val % 360;

        return Mathf.CeilToInt(val / 45f);
    }

    public bool ValidForTickAudio()
    {
        // Flooring the shifted angle gives a slot number from 0 to 7. It returns true once each
        // time that number changes, so the tick fires once per slot passed.
        int newVal = Mathf.FloorToInt((transform.eulerAngles.z + 22.5f) / 45f) % 8;

        if (newVal != m_lastIndex)
        {
            m_lastIndex = newVal;
            return true;
        }

        return false;
    }

    public void Stabilize()
    {
        // Example: index 2 gives 45 degrees. Index 0 gives -45, since C#'s % keeps the sign, and
        // Euler treats that as 315.
        float rotateTo = GetPrizeIndex() * 45 - 45;
        rotateTo = rotateTo % 360;
        StartCoroutine(RotateTo(rotateTo));
    }

    private IEnumerator RotateTo(float targetRot)
    {
        float rotateTime = 1f;
        // Each frame lerps from the current rotation toward the target by the elapsed fraction, so
        // the turn eases in and reaches the target within about one second.
        for (float timer = 0; timer <= 1; timer += Time.deltaTime / rotateTime)
        {
            Vector3 euler = transform.eulerAngles;
            var targetQt = Quaternion.Euler(euler.x, euler.y, targetRot);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetQt, timer);
            yield return null;
        }
    }

    public void SetDim(Spinner.Dim dim)
    {
        // The All cases apply to every ring. The Top and Bottom cases dim only the matching ring
        // type and clear both overlays on the other.
        switch (dim)
        {
            case Spinner.Dim.None:
                m_dimHole.SetActive(false);
                m_dimFull.SetActive(false);
                break;

            case Spinner.Dim.All_Full:
                m_dimHole.SetActive(false);
                m_dimFull.SetActive(true);
                break;

            case Spinner.Dim.All_Holes:
                m_dimHole.SetActive(true);
                m_dimFull.SetActive(false);
                break;

            case Spinner.Dim.Bottom_Full:
                if (m_type == Type.Bottom)
                {
                    m_dimHole.SetActive(false);
                    m_dimFull.SetActive(true);
                }
                else
                {
                    m_dimHole.SetActive(false);
                    m_dimFull.SetActive(false);
                }
                break;
            case Spinner.Dim.Bottom_Hole:
                if (m_type == Type.Bottom)
                {
                    m_dimHole.SetActive(true);
                    m_dimFull.SetActive(false);
                }
                else
                {
                    m_dimHole.SetActive(false);
                    m_dimFull.SetActive(false);
                }
                break;

            case Spinner.Dim.Top_Full:
                if (m_type == Type.Top)
                {
                    m_dimHole.SetActive(false);
                    m_dimFull.SetActive(true);
                }
                else
                {
                    m_dimHole.SetActive(false);
                    m_dimFull.SetActive(false);
                }
                break;
            case Spinner.Dim.Top_Hole:
                if (m_type == Type.Top)
                {
                    m_dimHole.SetActive(true);
                    m_dimFull.SetActive(false);
                }
                else
                {
                    m_dimHole.SetActive(false);
                    m_dimFull.SetActive(false);
                }
                break;
        }
    }
}
