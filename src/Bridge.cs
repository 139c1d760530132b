/*
 * Sizes a bridge until it reaches a measure point, spawns people under the spawner's parent, and
 * plays the raise animation.
 */
using UnityEngine;

public class Bridge : MonoBehaviour
{
    public Animation m_animation;

    public GameObject m_peoplePrefab;
    public Transform m_peopleSpawnerPos;
    public Transform m_measurePoint;

    public void SetScale()
    {
        int count = 0;

        transform.localScale = new Vector3(1, 1, 0.3f);

        // Scale grows 2 percent per step until the point reaches x -0.15, and the 35-step cap
        // limits growth to about 1.02^35 ≈ 2x.
        while (m_measurePoint.position.x < -0.15f && count < 35)
        {
            transform.localScale *= 1.02f;
            count++;
        }
    }

    public void SpawnPeople()
    {
        GameObject people = Instantiate(m_peoplePrefab, m_peopleSpawnerPos.position, Quaternion.identity);
        people.transform.parent = m_peopleSpawnerPos.parent;
    }

    public void RaiseBridge()
    {
        m_animation.Play();
    }
}
