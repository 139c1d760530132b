/*
 * Opening this dialog makes the back button quit the application.
 */
using UnityEngine;

public class QuitDialog : UIPage
{
    public override void Open()
    {
        base.Open();
        IngameUIManager.Instance.BackButtonAction = Exit;
    }
    
    // button
    public void Exit()
    {
        Application.Quit();
    }
}
