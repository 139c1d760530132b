/*
 * Rank-up popup: Initialize opens the page, fills in the current rank and its hourly coin rate,
 * and plays a sound; Close calls SaveData.SaveNewRank(false) before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankUpPage : UIPage
{
	public Text m_rankText;
    public Text m_description;
	public Text m_rankName;
	public Text m_coinsText;

    public AudioClip m_rankUpAudio;

	public void Initialize()
	{
		// show page
		Open();

		// get current rank
		Rank rank = Ranks.GetCurrentRank();

		// set values
		m_rankName.text = rank.Title;
		m_rankText.text = (rank.Index + 1).ToString();
		// Per-second rate times 3600 gives coins per hour, floored; 0.5 per second shows 1800.
		m_coinsText.text = Mathf.FloorToInt(rank.CoinsPerSecond * 60 * 60).ToString();

        Planet nextPlanet = Planets.GetNextPlanet(GameManager.CurrentPlanet.Origin);
        m_description.text = "THE PEOPLE ON " + nextPlanet.Origin.ToString() + " NOW MAKE";

        // sfx audio
        AudioManager.Instance.PlaySFX(m_rankUpAudio);
	}

	public override void Close()
	{
		SaveData.SaveNewRank(false);
		base.Close();
	}
}
