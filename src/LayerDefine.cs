/*
 * Holds the scene-wide parent transforms, tracks spawned items and returns far-away items to
 * CachePools each frame. Awake publishes the instance and calls
 * KupaoModeChallengeState.CacheGameData.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayerDefine : MonoBehaviour
{
	public static LayerDefine Instance;
	public Transform Roles;
	public Transform Items;
	public Transform Environments;
	public Transform Effects;
    public Transform Effects2;
	private List<Item> m_items = new List<Item>();

	void Awake()
	{
		Instance = this;

		KupaoModeChallengeState.CacheGameData();
	}

	void Update()
	{
		if (Player.Instance == null)
		{
			return;
		}

		// Walks the list backwards so that RemoveAt does not skip the next element. Each far-away
		// item runs CheckDodgeBossTimes before it is freed.
		for (int z = m_items.Count-1; z >= 0; --z)
		{
			if (m_items[z].isFaraway)
			{
                m_items[z].CheckDodgeBossTimes();
				Singleton<CachePools>.Instance.Free(m_items[z]);
				m_items.RemoveAt(z);
			}
		}
	}

	public void AddItem(Item item)
	{
		m_items.Add(item);
	}

	public void RemoveItem(Item item)
	{
		m_items.Remove(item);
	}

	public Item[] AllItems()
	{
		// Reads the children of Items, not m_items, so the result can include items that were
		// never passed to AddItem.
		return Items.GetComponentsInChildren<Item>();
	}
}
