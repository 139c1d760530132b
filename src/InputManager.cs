/*
 * Turns the held left mouse button into edge flags: OnDown on the press frame, OnRelease on the
 * release frame.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static bool OnDown { get; private set; }
    public static bool OnRelease { get; private set; }
    private bool m_wasDown;
    private Vector2 m_downPos;

    private void Update()
    {
        bool isDown = Input.GetMouseButton(0);

        OnDown = !m_wasDown && isDown;
        OnRelease = m_wasDown && !isDown;

        m_wasDown = isDown;
    }
}
