/*
 * Shows exactly one of three planet icons and shows a one-time planet button tutorial once Mars is
 * accessible.
 */
using UnityEngine;

public class ButtonPlanets : MonoBehaviour
{
    public enum Type
    {
        ChangePlanetButton,
        PeopleDisplay
    }

    public GameObject m_iconEarth;
    public GameObject m_iconMars;
    public GameObject m_iconEuropa;

    public GameObject m_tutorial;

    private void Start()
    {
        if (m_tutorial == null)
            return;

        bool marsUnlocked = GameManager.IsPlanetAccessible(Planet.Type.Mars);
        // The PlayerPrefs flag is written right after showing, so the tutorial appears only once
        // for the saved data.
        if (marsUnlocked && !PlayerPrefsX.GetBool("HasPlanetButtonTutorialShown"))
        {
            m_tutorial.SetActive(true);
            PlayerPrefsX.SetBool("HasPlanetButtonTutorialShown", true);
        }
    }

    public void SetPlanet(Planet.Type planet, Type type)
    {
        // The people display shows the next planet rather than the current one: Earth maps to the
        // Mars icon and Mars to the Europa icon. Any other planet leaves the icons as they were.
        switch (planet)
        {
            case Planet.Type.Earth:
                switch (type)
                {
                    case Type.ChangePlanetButton: SetIcon(m_iconEarth); break;
                    case Type.PeopleDisplay: SetIcon(m_iconMars); break;
                }
                break;
            case Planet.Type.Mars:
                switch (type)
                {
                    case Type.ChangePlanetButton: SetIcon(m_iconMars); break;
                    case Type.PeopleDisplay: SetIcon(m_iconEuropa); break;
                }
                break;
        }
    }

    private void SetIcon(GameObject obj)
    {
        // All three icons are cleared first so only the chosen one stays visible.
        m_iconEarth.SetActive(false);
        m_iconMars.SetActive(false);
        m_iconEuropa.SetActive(false);

        obj.SetActive(true);
    }
}
