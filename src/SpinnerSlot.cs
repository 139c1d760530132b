/*
 * Writes a label into the TextMesh on this object, falling back to one on a child when this object
 * has none.
 */
using UnityEngine;

public class SpinnerSlot : MonoBehaviour
{
    private TextMesh m_text;

    public void Initialize(string str)
    {
        m_text = GetComponent<TextMesh>();

        if (m_text == null)
        {
            m_text = GetComponentInChildren<TextMesh>();
        }

        m_text.text = str;
    }
}
