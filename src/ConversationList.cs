/*
 * Collects the ConversationData on each direct child in hierarchy order. Init must run before any
 * lookup, and an index outside the list throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConversationList : MonoBehaviour
{
	List<ConversationData> conversationData;

	public void Init() {
		conversationData = new List<ConversationData>();
		foreach (Transform child in transform) {
			conversationData.Add(child.GetComponent<ConversationData>());
		}
	}

	public ConversationData GetConversationData(int index) {
		return conversationData[index];
	}

	public int GetTotalConversation() {
		return conversationData.Count;
	}
}
