/*
 * Holds a generic slot with an index and an optional item. Only the two-argument constructor can
 * set hasItem to true, and only when the item given is not null; the other constructors leave the
 * slot empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class SavedInventorySlot<T>
{
	public int index;
	public bool hasItem; 
	public T savedItem;

	public SavedInventorySlot()
	{
		hasItem = false;
	}
	
	public SavedInventorySlot(int index)
	{
		this.index = index;
		hasItem = false;
	}

	public SavedInventorySlot(int index, T savedItem)
	{
		this.index = index;
		if (savedItem != null)
		{
			hasItem = true;
			this.savedItem = savedItem;
		}
		else
		{
			hasItem = false;
		}
	}

	public void SetIndex(int index)
	{
		this.index = index;
	}

	public int GetIndex()
	{
		return index;
	}

	public bool HasItem()
	{
		return hasItem;
	}

	public T GetSavedItem()
	{
		return savedItem;
	}
}
