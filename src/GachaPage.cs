/*
 * Runs the gacha prize screen. Open shows the content, plays the appear clip and turns the camera
 * object off once no clip is playing. Close turns the camera back on, plays the disappear clip and
 * hides the content afterwards. StartGacha fills the scroll slots, draws a random locked item as
 * the prize and saves it at once. RandomizeSequence then plays the reward effects, closes this
 * page and the customization page, assigns the prize to the rocket and refreshes the UI.
 */
using UnityEngine;
using System.Collections;

public class GachaPage : MonoBehaviour 
{
    public GameObject m_content;
    
    public Animation    m_animator;
    public AnimationClip    m_animClipAppear;
    public AnimationClip    m_animClipDisappear;

    public GameObject       m_camera;

    public GachaScrollItem[]    m_gachaItems;
    public GachaScrollItem      m_actualGachaItem;

    public GameObject           m_scrollTextContent;
    public GameObject           m_scrollPrizesContent;

    public Animation            m_prizeAnimator;
    public ButtonBuyGacha       m_buyButton;

    public GameObject           m_closeButton;

    public ParticleSystem       m_rewardParticle;

    public ScrollingLoopingText m_loopingText;

    private Coroutine           m_openRoutine;

    public void Open()
    {
        m_content.SetActive(true);
        m_scrollTextContent.SetActive(true);
        m_scrollPrizesContent.SetActive(false);
        m_loopingText.Initialize();
        
        m_animator.Play(m_animClipAppear.name);
        m_openRoutine = StartCoroutine(OpenSequence());

        m_closeButton.SetActive(true);

        IngameUIManager.Instance.BackButtonAction = Close;
    }

    IEnumerator OpenSequence()
    {
        while (m_animator.isPlaying)
        {
            yield return null;
        }

        m_camera.SetActive(false);
    }

    public void Close()
    {
        // The camera comes back before the disappear animation so it is visible while closing; an
        // open sequence still waiting must not turn it off again.
        if (m_openRoutine != null)
            StopCoroutine(m_openRoutine);
        m_camera.SetActive(true);
        m_animator.Play(m_animClipDisappear.name);

        IngameUIManager.Instance.BackButtonAction = IngameUIManager.Instance.CloseCustomizationPage;

        StartCoroutine(CloseSequence());
    }

    IEnumerator CloseSequence()
    {
        while (m_animator.isPlaying)
        {
            yield return null;
        }
        m_content.SetActive(false);
    }

    public void StartGacha()
    {
        RocketCustomization.Instance.ReInitializeGachaList();

        for (int i=0; i < m_gachaItems.Length; i++)
        {
            m_gachaItems[i].Initialize(RocketCustomization.Instance.GetItemForGacha());
        }
        
        CustomizationItem prizeItem = RocketCustomization.Instance.GetRandomLockedItem();

        m_actualGachaItem.Initialize(prizeItem);

        // The prize is saved right away, before the 3.5 + 2.5 + 0.5 second reveal below, not at
        // the end of it.
        SaveData.SaveCustomizationItem(prizeItem);
        
        m_scrollTextContent.SetActive(false);
        m_scrollPrizesContent.SetActive(true);
        m_prizeAnimator.Play();
        m_closeButton.SetActive(false);

        StartCoroutine(RandomizeSequence(prizeItem));

        // A null BackButtonAction makes IngameUIManager.Update ignore Escape, so the reveal cannot
        // be dismissed until Close, inside the sequence, sets an action again.
        IngameUIManager.Instance.BackButtonAction = null;
    }

    IEnumerator RandomizeSequence(CustomizationItem prizeItem)
    {
        m_buyButton.SetEnabled(false);

        // The timeline is 3.5 s until the reward effects, 2.5 s more until closing, and 0.5 s more
        // until the rocket gets the item, 6.5 s in all.
        yield return new WaitForSeconds(3.5f);

        m_rewardParticle.Play();

        AchievementManager.Instance.OnCustomizationItemReceived(prizeItem);
        ExplosionFlash.Instance.Flash();
        yield return new WaitForSeconds(2.5f);
        
        // Close sets the back action to close the customization page, and the last line of this
        // sequence replaces that with the default action.
        Close();

        IngameUIManager.Instance.CloseCustomizationPage();

        yield return new WaitForSeconds(0.5f);

        RocketCustomization.Instance.AssignItem(prizeItem);

        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.rocketConstruct);
        RocketEffects.Instance.PlayConstructParticle();

        IngameUIManager.Instance.CustomizationPage.UpdateButtonStates();
        IngameUIManager.Instance.MainPage.UpdateCustomizationIcon();

        IngameUIManager.Instance.SetDefaultBackButtonAction();
    }
}
