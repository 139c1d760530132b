/*
 * Shows the saved coin amount and animates it toward each new amount when the coin-changed event
 * fires while enabled. For a gain, a "+add" label appears and waits two seconds. The main number
 * then counts up and the label counts down over about half a second. A loss hides the label and
 * just counts the number down.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoinDisplay : MonoBehaviour
{
    public GameObject m_visuals;
    public Text m_amountText;
    public Text m_addAmountText;

    /// <summary>
    /// This is the last target amount, not the text currently shown. A change that interrupts an
    /// animation starts the next one from the previous target.
    /// </summary>
    private float oldCount;

    private Coroutine m_countRoutine;

    private void Start()
    {
        m_amountText.text = SaveData.GetCoinAmount().ToString();
        oldCount = SaveData.GetCoinAmount();

        m_addAmountText.gameObject.SetActive(false);
    }

    public void Hide()
    {
        m_visuals.SetActive(false);
    }

    public void Show()
    {
        m_visuals.SetActive(true);
    }

    private void OnEnable()
    {
        ResourceManager.OnCoinAmountChanged += AddToAmount;
    }

    private void OnDisable()
    {
        ResourceManager.OnCoinAmountChanged -= AddToAmount;
    }

    private void AddToAmount(int add)
    {
        // Only one count animation runs at a time; a new change replaces the running one.
        if (m_countRoutine != null)
            StopCoroutine(m_countRoutine);

        if (add <= 0)
        {
            m_addAmountText.gameObject.SetActive(false);
        }

        int newCount = SaveData.GetCoinAmount();
        m_countRoutine = StartCoroutine(CountSequence(oldCount, newCount, add));
        oldCount = newCount;
    }

    private IEnumerator CountSequence(float start, int end, int add)
    {
        // Wait for dust effect
        if (add > 0)
        {
            m_addAmountText.gameObject.SetActive(true);
            m_addAmountText.text = "+" + add;
            yield return new WaitForSeconds(2);
        }

        // t grows by twice the frame time, so the count takes about 0.5 s. Example: 100 to 150
        // with add 50 shows 125 and +25 at t 0.5.
        for (float t = 0; t < 1; t += Time.deltaTime * 2)
        {
            float lerp = Mathf.Lerp(start, end, t);

            m_amountText.text = ((int)lerp).ToString();

            float addLerp = Mathf.Lerp(add, 0, t);
            m_addAmountText.text = "+" + (int)addLerp;
            yield return new WaitForEndOfFrame();
        }

        // Writes the exact end value, since the loop exits before t reaches 1.
        m_amountText.text = ((int)end).ToString();
        m_addAmountText.text = "+" + 0;
        yield return new WaitForSeconds(1);
        m_addAmountText.gameObject.SetActive(false);
    }
}
