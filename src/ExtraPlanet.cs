/*
 * Raises a background planet with the score, never below the height it started at.
 */
using UnityEngine;

public class ExtraPlanet : MonoBehaviour
{

    // -----------------------------------------------------

    // Public properties

    // -----------------------------------------------------

    public      float       m_heightMultiplier;

    // -----------------------------------------------------

    // Private properties

    // -----------------------------------------------------

    private     float       m_startHeight;

    // -----------------------------------------------------

    // Private methods

    // -----------------------------------------------------

    private void Start()
    {
        m_startHeight = transform.position.y;   
    }

    public void Place()
    {
        Vector3 pos = transform.position;
        pos.y = GameManager.Instance.Score * GameManager.CurrentPlanet.ScoreMultiplier * m_heightMultiplier;
        // Height is score times planet multiplier times this object's own multiplier; 1000 × 1 ×
        // 0.5 gives 500, and a start height of 800 lifts that to 800.
        pos.y = Mathf.Clamp(pos.y, m_startHeight, Mathf.Infinity);

        transform.position = pos;
    }
}
