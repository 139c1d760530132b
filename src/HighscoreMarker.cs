using UnityEngine;
using System.Collections;

public class HighscoreMarker : SingletonBehaviour<HighscoreMarker>
{
    // -----------------------------------------------------

    // Public properties

    // -----------------------------------------------------

    public      float       m_speed;
    public      TrailRenderer m_trail;


    // -----------------------------------------------------

    // Private methods

    // -----------------------------------------------------
	public void Initialize()
    {
        // Best scores under 100 show no marker.
        int height = SaveData.GetBestScore();
        if (height < 100)
            return;

        Vector3 pos = transform.position;
        pos.x = -100;
        // Divides by 3 to turn the saved score back into world height, the reverse of the score
        // rule in GameManager.
        pos.y = height / Constants.ScoreModifier;

        transform.position = pos;

        StartCoroutine(Move());

        // Trail width grows with score, at least 5; a score of 1000 gives 15.
        m_trail.startWidth = Mathf.Clamp(GameManager.Instance.Score * 0.015f, 5, Mathf.Infinity);
        m_trail.endWidth = Mathf.Clamp(GameManager.Instance.Score * 0.015f, 5, Mathf.Infinity);
    }

    private IEnumerator Move()
    {
        // Runs until the object is destroyed; the marker drifts sideways at m_speed units per
        // second.
        while (true)
        {
            Vector3 pos = transform.position;
            pos.x += Time.deltaTime * m_speed;
            transform.position = pos;
            yield return null;
        }
        
    }
}
