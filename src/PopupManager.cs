using System.Collections.Generic;

/// <summary>
/// Keeps the open popups, the latest on top.
/// </summary>
public class PopupManager : SingletonBehaviour<PopupManager>
{
    readonly List<UIPage> m_stack = new List<UIPage>();

    public void Push(UIPage page)
    {
        m_stack.Remove(page);
        m_stack.Add(page);
    }

    public void Remove(UIPage page)
    {
        m_stack.Remove(page);
    }

    /// <summary>
    /// Closes every open popup, the top one first.
    /// </summary>
    public void ClearPopupStack()
    {
        while (m_stack.Count > 0)
        {
            UIPage page = m_stack[m_stack.Count - 1];
            m_stack.RemoveAt(m_stack.Count - 1);
            page.Close();
        }
    }
}
