using UnityEngine;

public class DeletePeople : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "People")
        {
            if (GameManager.State == GameState.Ignition)
            {
                SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.Clips.peopleGoRocket);
            }

            Destroy(col.gameObject);
        }
    }
}
