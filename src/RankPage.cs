/*
 * Popup listing every rank for the current origin's destination, one instantiated prefab item
 * each, with the current rank marked active.
 */
using UnityEngine;

public class RankPage : UIPage
{
	public GameObject m_rankItemUIPrefab;
	public Transform m_listContent;

	protected override bool IsPopup { get { return true; } }

	private void Start()
	{
		int rankIndex = 0;
		Rank[] library = null;

		if(GameManager.CurrentPlanet.Origin == Planet.Type.Earth)
		{
			rankIndex = Ranks.GetCurrentRank().Index;
			library = Ranks.LibraryMars;
		}	
		else if(GameManager.CurrentPlanet.Origin == Planet.Type.Mars)
		{
			rankIndex = Ranks.GetCurrentRank().Index;
			library = Ranks.LibraryEuropa;
		}

		for (int i = 0; i < library.Length; i++)
		{
			GameObject obj = Instantiate(m_rankItemUIPrefab, m_listContent);

			RectTransform rectTrans = obj.GetComponent<RectTransform>();
			rectTrans.SetParent(m_listContent);
			// Scale is reset to one so the item keeps its prefab size inside the list.
			rectTrans.localScale = Vector3.one;

			RankUIItem item = obj.GetComponent<RankUIItem>();
			// Shown rank numbers start at 1 while the array index starts at 0.
			item.SetValues(library[i].Title,
						   i + 1,
						   library[i].Requirement);

			// Only the item at the current rank index is shown as active.
			bool active = i == rankIndex;
			item.SetActive(active);
		}
	}
}
