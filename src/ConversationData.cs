/*
 * Holds one conversation's text, speaker sprites, tag and condition flag, plus a callback that
 * SetCallback stores and GetCallback returns as is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ConversationData : MonoBehaviour
{
    public bool hasCondition;
    public string tag;
    public List<Sprite> speakerSprites;
    public string conversationString;
    private UnityAction callback;

    public void SetCallback(UnityAction callback)
    {
        this.callback = callback;
    }

    public UnityAction GetCallback()
    {
        return this.callback;
    }
}
