/*
 * A button that buys the next engine piece for the rocket. Start hides the button once the saved
 * engine count reaches the rocket's engine setup length. Otherwise it shows the next piece price
 * and colours the text and coin icon by affordability. AddPiece deducts the price and saves the
 * incremented count. It then rebuilds and rescales the rocket with flash, sound and particles,
 * reruns Start, and refreshes other in-game UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAddPiece : MonoBehaviour
{
    public Text m_priceText;
    public Image m_coinIcon;
    public Color m_textDisabledColor;
    public Color m_iconDisabledColor;
    public Color m_textEnabledColor;

    public GameObject m_tutorial;

    public void Start()
    {
        // A count at or above the EngineSetup length means no piece is left to buy, so the button
        // turns itself off.
        if (SaveData.GetEngineCount() >= Rocket.Instance.EngineSetup.Length)
        {
            gameObject.SetActive(false);
            return;
        }

        m_priceText.text = ResourceManager.GetNextPiecePrice().ToString();

        if (!ResourceManager.HasEnoughCoins(ResourceManager.GetNextPiecePrice()))
        {
            m_priceText.color = m_textDisabledColor;
            m_coinIcon.color = m_iconDisabledColor;
        }
        else
        {
            m_priceText.color = m_textEnabledColor;
            m_coinIcon.color = Color.white;
        }

        CheckTutorial();
    }

    private void CheckTutorial()
    {
        if (m_tutorial == null)
            return;

        int levelCount = SaveData.GetEngineCount();
        m_tutorial.SetActive(false);
        // The tutorial appears only with enough coins, at exactly five saved engines, on a planet
        // whose origin is Earth.
        if (ResourceManager.HasEnoughCoins(ResourceManager.GetNextPiecePrice()) && levelCount == 5 && GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
        {
            m_tutorial.SetActive(true);
        }
    }

    public void AddPiece()
    {
        if (ResourceManager.HasEnoughCoins(ResourceManager.GetNextPiecePrice()))
        {
            ResourceManager.DeductCoins(ResourceManager.GetNextPiecePrice());

            // The count is saved before the rocket is rebuilt, so the rebuild and the UI refreshes
            // below read the new value.
            int newCount = SaveData.GetEngineCount() + 1;
            SaveData.SaveEngineCount(newCount);

            ExplosionFlash.Instance.Flash();

            Rocket.Instance.InitializeEngines(SaveData.GetLastUsedCustomizationItem());
            RocketTower.Instance.SetScale();

            AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.rocketConstruct, 1);

            RocketEffects.Instance.PlayConstructParticle();

            // Start runs again to refresh price, colours and tutorial for the new count, or to
            // hide the button if the last piece was just bought.
            Start();

            IngameUIManager.Instance.MainPage.Start();

            IngameUIManager.Instance.CheckColonization();

            IngameUIManager.Instance.UpdateEnginePieceTexts();

            if (m_tutorial != null)
                m_tutorial.SetActive(false);
        }
    }
}
