/*
 * A press button that buys a random customization item through the gacha page. Initialize runs on
 * each enable and picks one of three visual states: all-out, up or not-available. It chooses from
 * whether every item is owned and from the coin balance. Pointer down shows the pressed visual and
 * exit cancels it. A release that stays on the button calls Purchase, which deducts the cost and
 * starts the gacha on the GachaPage found at Start. Once a gacha starts, releases do nothing until
 * Initialize runs again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonBuyGacha : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public GameObject m_upContent;
    public GameObject m_downContent;
    public GameObject m_notAvailableContent;
    public GameObject m_allOutContent;

    public Text[] m_priceTexts;

    /// <summary>
    /// Gates all pointer handlers. Initialize sets it from affordability, and SetEnabled can set it
    /// from outside.
    /// </summary>
    private bool m_enabled;
    /// <summary>
    /// Set when the pointer leaves after a press, so the later release does not buy.
    /// </summary>
    private bool m_exited;

    private GachaPage m_gachaPage;

    /// <summary>
    /// Set by Purchase and cleared only by Initialize, so a second release cannot start another
    /// purchase meanwhile.
    /// </summary>
    private bool m_gachaOnGoing;

    private void Start()
    {
        m_gachaPage = FindObjectOfType<GachaPage>();

        for (int i = 0; i < m_priceTexts.Length; i++)
        {
            m_priceTexts[i].text = ResourceManager.CustomizationItemCost.ToString();
        }
    }

    private void OnEnable()
    {
        Initialize();
    }

    public void SetEnabled(bool enabled)
    {
        m_enabled = enabled;
    }

    public void Initialize()
    {
        m_gachaOnGoing = false;

        m_upContent.SetActive(false);
        m_downContent.SetActive(false);
        m_notAvailableContent.SetActive(false);
        m_allOutContent.SetActive(false);
        // Owning every item shows the all-out state and skips the coin check entirely.
        if (SaveData.HasPlayerGotAllCustomizationItems())
        {
            m_allOutContent.SetActive(true);
            return;
        }

        if (ResourceManager.HasEnoughCoins(ResourceManager.CustomizationItemCost))
        {
            m_enabled = true;
            m_upContent.SetActive(true);
        }
        else
        {
            m_enabled = false;
            m_notAvailableContent.SetActive(true);
        }
    }

    public void Purchase()
    {
        // Purchase repeats both checks itself, so a direct call buys nothing when all items are
        // owned or coins fall short.
        if (SaveData.HasPlayerGotAllCustomizationItems())
            return;

        if (!ResourceManager.HasEnoughCoins(ResourceManager.CustomizationItemCost))
            return;

        ResourceManager.DeductCoins(ResourceManager.CustomizationItemCost);

        m_gachaOnGoing = true;

        m_upContent.SetActive(false);
        m_downContent.SetActive(true);

        m_gachaPage.StartGacha();
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (!m_enabled)
            return;

        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.buttonGachaActivate, 1);

        m_upContent.SetActive(false);
        m_downContent.SetActive(true);

        m_exited = false;
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (!m_enabled || m_exited || m_gachaOnGoing)
            return;

        // The up visual is restored first; a successful Purchase switches back to the down visual
        // while the gacha runs.
        m_downContent.SetActive(false);
        m_upContent.SetActive(true);

        Purchase();
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (!m_enabled)
            return;

        m_downContent.SetActive(false);
        m_upContent.SetActive(true);

        m_exited = true;
    }
}
