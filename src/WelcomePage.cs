using UnityEngine.UI;

/// <summary>
/// Welcomes a returning player with the coins the colony earned while the app was away.
/// </summary>
public class WelcomePage : UIPage
{
    public Text m_coinsText;

    public void Initialize(int coins)
    {
        if (coins <= 0)
        {
            return;
        }

        Open();
        m_coinsText.text = "+" + coins;
        ResourceManager.AddCoins(coins);
    }
}
