/*
 * Holds the catalogue of customization items and applies one by saving it and rebuilding the
 * rocket's engines. It also draws random items from all items, from unowned ones only, or from a
 * pool that shrinks with each draw until ReInitializeGachaList refills it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketCustomization : SingletonBehaviour<RocketCustomization>
{
	public CustomizationItem[] Items;

	List<CustomizationItem> m_itemsInGacha = new List<CustomizationItem>();

	public void AssignItem(CustomizationItem item)
	{
		SaveData.SaveLastUsedCustomizationItem(item);
		Rocket.Instance.InitializeEngines(item);
	}

	public CustomizationItem GetRandomLockedItem()
	{
		List<CustomizationItem> lockedItems = new List<CustomizationItem>();
		for (int i = 0; i < Items.Length; i ++)
		{
			if (!SaveData.OwnsCustomizationItem(Items[i]))
			{
				lockedItems.Add(Items[i]);
			}
		}

		// Integer Random.Range excludes the upper bound, so callers need at least one unowned
		// item.
		int randomIndex = Random.Range(0, lockedItems.Count);

		return lockedItems[randomIndex];
	}

	public CustomizationItem GetRandomItem()
	{
		int randomIndex = Random.Range(0, Items.Length);

		return Items[randomIndex];
	}

	/// <summary>
	/// Refills the pool with every item once.
	/// </summary>
	public void ReInitializeGachaList()
	{
		m_itemsInGacha.Clear();
		for (int i = 0; i < Items.Length; i ++)
		{
			m_itemsInGacha.Add(Items[i]);
		}
	}

	public CustomizationItem GetItemForGacha()
	{	
		// Items are drawn without replacement, so the pool has to be refilled before it runs
		// empty.
		int randomIndex = Random.Range(0, m_itemsInGacha.Count);
		var result = m_itemsInGacha[randomIndex];

		m_itemsInGacha.Remove(m_itemsInGacha[randomIndex]);

		return result;
	}
}
