using UnityEngine;

/// <summary>
/// A page of the menu: Open shows its content, and puts a popup on the PopupManager's stack; Close
/// hides it and takes it off.
/// </summary>
public class UIPage : MonoBehaviour
{
    public GameObject m_content;

    /// <summary>
    /// A page the menu opens over itself, closed with the other popups.
    /// </summary>
    protected virtual bool IsPopup { get { return false; } }

    public virtual void Open()
    {
        m_content.SetActive(true);

        if (IsPopup && PopupManager.Instance != null)
        {
            PopupManager.Instance.Push(this);
        }
    }

    public virtual void Close()
    {
        m_content.SetActive(false);

        if (PopupManager.Instance != null)
        {
            PopupManager.Instance.Remove(this);
        }
    }
}
