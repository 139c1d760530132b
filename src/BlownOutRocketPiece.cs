/*
 * Fires a detached rocket piece off at a random pitch and speed. It then keeps the piece pointing
 * along its velocity until it drops below y -0.1, where it explodes and destroys itself but leaves
 * its trail behind.
 */
using System;
using UnityEngine;

public class BlownOutRocketPiece : MonoBehaviour
{
    Rigidbody RB;
    public Transform m_trailParent;

    public void Initialize()
    {
        RB = GetComponent<Rigidbody>();

        transform.rotation = Quaternion.LookRotation(Rocket.Instance.transform.forward, Vector3.up);

        float randForceYUp = UnityEngine.Random.Range(-5f, 5f);
        float randForceForward = UnityEngine.Random.Range(30f, 80f);
        float randRot = UnityEngine.Random.Range(-20f, 20f);

        Vector3 rot = transform.localEulerAngles;
        // The added pitch is 55 degrees plus up to 20 either way, so it lies between 35 and 75
        // degrees.
        rot.x += randRot + 55;
        transform.localEulerAngles = rot;

        Vector3 force = transform.forward * randForceForward;
        force.y += randForceYUp;
        RB.AddForce(force * 10, ForceMode.Acceleration);
    }

    void Update()
    {
        if (transform.position.y < -0.1f)
        {
            RocketEffects.Instance.GenerateGenericExplosion(transform.position);
            m_trailParent.parent = null;
            Destroy(gameObject);
        }

        transform.rotation = Quaternion.LookRotation(RB.velocity);
    }
}
