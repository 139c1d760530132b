/// <summary>
/// One tutorial's page, opened by the TutorialViewer.
/// </summary>
public class TutorialPage : UIPage
{
    public bool IsOpen { get { return m_content.activeSelf; } }

    protected override bool IsPopup { get { return true; } }
}
