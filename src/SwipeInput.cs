using UnityEngine;

/// <summary>
/// Turns a press, drag and release across the screen into a swipe for the IngameUIManager.
/// </summary>
public class SwipeInput : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// In pixels; a shorter drag is a tap.
    /// </summary>
    public float m_minDistance = 100f;

    Vector3 m_downPos;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_downPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector3 delta = Input.mousePosition - m_downPos;
            if (delta.magnitude < m_minDistance)
            {
                return;
            }

            Direction dir;
            if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
            {
                dir = delta.x > 0 ? Direction.Right : Direction.Left;
            }
            else
            {
                dir = delta.y > 0 ? Direction.Up : Direction.Down;
            }

            IngameUIManager.Instance.OnSwipe(dir);
        }
    }
}
