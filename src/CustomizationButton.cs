/*
 * Represents one customization item as a button. Initialize stores the item, and CheckState shows
 * either the locked or the unlocked look, highlighting the item that was last used. AssignItem
 * applies an owned item to the rocket and then asks the parent page to refresh every button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizationButton : MonoBehaviour 
{
    public Image                m_iconImage;
    
    public CustomizationItem Item { get; private set; }
    
    public GameObject           m_unlockedContent;
    public GameObject           m_lockedContent;
    public GameObject           m_selectedHighlighter;

    CustomizationPage m_customizationPage;

    void Start()
    {
        // The parent page is looked up here so that AssignItem can refresh the sibling buttons,
        // which means AssignItem relies on Start having run first.
        m_customizationPage = GetComponentInParent<CustomizationPage>();
    }

    public void Initialize(CustomizationItem item)
    {
        m_selectedHighlighter.SetActive(false);
        Item = item;
        CheckState();
    }

    public void CheckState()
    {
        // Both views are turned off first, so exactly one of them is active after the branch
        // below.
        m_unlockedContent.SetActive(false);
        m_lockedContent.SetActive(false);

        if (SaveData.OwnsCustomizationItem(Item))
        {
            m_iconImage.sprite = Item.Sprite; 
            m_iconImage.transform.localScale = new Vector3(Item.IconScaleFactor, Item.IconScaleFactor, 1);
            m_unlockedContent.SetActive(true);

            m_selectedHighlighter.SetActive(false);
            // The last-used item is matched by name, not by reference.
            if (SaveData.GetLastUsedCustomizationItem().Name == Item.Name)
            {
                m_selectedHighlighter.SetActive(true);
            }
        }
        else
        {          
            m_lockedContent.gameObject.SetActive(true);
        }
    }

    public void AssignItem()
    {
        if (!SaveData.OwnsCustomizationItem(Item))
        {
            return;
        }

        m_selectedHighlighter.SetActive(true);
       
        RocketCustomization.Instance.AssignItem(Item);
        m_customizationPage.UpdateButtonStates();
    }
}
