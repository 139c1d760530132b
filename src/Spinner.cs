using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The free-spin wheel: the top ring holds coin prizes, the bottom ring multipliers. A free spin
/// turns one ring, then the other, and pays the prize times the multiplier.
/// </summary>
public class Spinner : MonoBehaviour
{
    public enum State
    {
        Idle,
        SpinningTop,
        SpinningBottom,
    }

    [Serializable]
    public class Prize
    {
        public int CoinPrize;
    }

    public enum Dim
    {
        None,
        All_Full,
        All_Holes,
        Bottom_Full,
        Bottom_Hole,
        Top_Full,
        Top_Hole,
    }

    public GameObject   m_content;
    public SpinnerRing  m_topRing;
    public SpinnerRing  m_bottomRing;
    public SpinnerTimer m_timer;
    public GameObject   m_spinButton;
    public Text         m_resultText;

    /// <summary>
    /// One per slot of the top ring, and one multiplier per slot of the bottom ring.
    /// </summary>
    public Prize[]      m_prizes;
    public int[]        m_multipliers;

    public State CurrentState { get; private set; }

    // button
    public void Open()
    {
        m_content.SetActive(true);
        m_resultText.text = "";

        m_topRing.Initialize(m_prizes);
        m_bottomRing.Initialize(m_multipliers);
        m_topRing.RandomizeRotation();
        m_bottomRing.RandomizeRotation();
        SetDim(Dim.None);

        IngameUIManager.Instance.BackButtonAction = Close;
    }

    // button
    public void Close()
    {
        m_content.SetActive(false);
        IngameUIManager.Instance.SetDefaultBackButtonAction();
    }

    void Update()
    {
        if (CurrentState == State.Idle)
        {
            m_timer.SetEnabled(!SpinnerTimer.FreeSpinActive);
            m_spinButton.SetActive(SpinnerTimer.FreeSpinActive);
        }
    }

    // button
    public void Spin()
    {
        if (!SpinnerTimer.FreeSpinActive || CurrentState != State.Idle)
        {
            return;
        }

        StartCoroutine(SpinSequence());
    }

    IEnumerator SpinSequence()
    {
        m_spinButton.SetActive(false);

        CurrentState = State.SpinningTop;
        yield return SpinRing(m_topRing, Dim.Bottom_Full);
        yield return SpinRing(m_bottomRing, Dim.Top_Full);

        // Slot indices run from 1.
        int coins = m_prizes[m_topRing.GetPrizeIndex() - 1].CoinPrize * m_multipliers[m_bottomRing.GetPrizeIndex() - 1];

        SetDim(Dim.All_Holes);
        m_resultText.text = "+" + FormatNumber(coins);
        ResourceManager.AddCoins(coins);
        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.gachaWin);

        m_timer.ResetTimer();
    }

    /// <summary>
    /// Spins the ring with the other one dimmed, ticking on each slot it passes, then settles it
    /// on its slot and moves on to the ring's after state.
    /// </summary>
    IEnumerator SpinRing(SpinnerRing ring, Dim dim)
    {
        SetDim(dim);
        ring.Stop();
        ring.Spin();

        do
        {
            if (ring.ValidForTickAudio())
            {
                AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.gachaScrollTick, 0.6f);
            }
            yield return null;
        }
        while (ring.IsSpinning());

        ring.Stop();
        ring.Stabilize();
        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.stopGacha, 0.6f);
        yield return new WaitForSeconds(1f);

        CurrentState = ring.m_afterState;
    }

    void SetDim(Dim dim)
    {
        m_topRing.SetDim(dim);
        m_bottomRing.SetDim(dim);
    }

    /// <summary>
    /// Short form for a slot: 1500 gives "1.5K", 2000000 gives "2M".
    /// </summary>
    public static string FormatNumber(int number)
    {
        if (number >= 1000000)
        {
            return (number / 1000000f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "M";
        }
        if (number >= 1000)
        {
            return (number / 1000f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "K";
        }
        return number.ToString();
    }
}
