/*
 * Lists all customization items. Start spawns one button for each entry of
 * RocketCustomization.Instance.Items, and UpdateButtonStates re-checks every button's locked and
 * selected state. Open sets the back-button action and runs a scroll animation on the first open
 * only. IsOpen mirrors Open and Close and is read by IngameUIManager's swipe handling.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CustomizationPage : UIPage
{
    public ScrollRect               m_scrollRect;
    public Transform                m_buttonParent;
    public GameObject               m_buttonPrefab;    

    bool                            m_hasBeenOpenedBefore;

    List<CustomizationButton>       m_customizationButtons;

    public bool IsOpen { get; private set; }

    void Start()
    {
        m_customizationButtons = new List<CustomizationButton>();

        for (int i = 0; i < RocketCustomization.Instance.Items.Length; i++)
        {
            GameObject button = Instantiate(m_buttonPrefab.gameObject, Vector3.zero, Quaternion.identity);
            // Scale and position are reset after parenting, so each spawned button has unit size
            // at the parent's origin.
            button.transform.SetParent(m_buttonParent);
            button.transform.localScale = Vector3.one;
            button.transform.localPosition = Vector3.zero;
        
            CustomizationButton custButton = button.GetComponent<CustomizationButton>();
            
            custButton.Initialize(RocketCustomization.Instance.Items[i]);
            
            m_customizationButtons.Add(custButton);
        }
    }

    public void UpdateButtonStates()
    {
        for (int i = 0; i < m_customizationButtons.Count; i++)
        {
          m_customizationButtons[i].CheckState();
        }
    }

    public override void Open()
    {
        base.Open();
        IsOpen = true;

        // m_hasBeenOpenedBefore is set inside ScrollUp, so later opens keep the user's current
        // scroll position.
        if (!m_hasBeenOpenedBefore)
        {
            StartCoroutine(ScrollUp());
        }

        IngameUIManager.Instance.BackButtonAction = IngameUIManager.Instance.CloseCustomizationPage;
    }

    public override void Close()
    {
        base.Close();
        IsOpen = false;
    }
    
    IEnumerator ScrollUp()
    {
        m_hasBeenOpenedBefore = true;

        float scrollTime = .5f;

        float timer = 0;
        m_scrollRect.verticalNormalizedPosition = 0;
        float to = 1;

        // timer goes from 0 to 1 over scrollTime seconds; at 60 fps each frame adds about 0.033,
        // so this takes roughly 30 frames, and the assignment after the loop snaps to the end
        // value.
        while(timer < 1)
        {
            m_scrollRect.verticalNormalizedPosition = Mathf.Lerp(.25f, to, timer);
            timer += Time.deltaTime / scrollTime;
            yield return null;
        }
                
        m_scrollRect.verticalNormalizedPosition = to;
    }
}
