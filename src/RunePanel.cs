using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Holds references for the rune screen: the inventory view, a page prefab and the parent it goes
/// under, a current tier and index, and a list of pages.
/// </summary>
public class RunePanel : MonoBehaviour
{
    public RuneInventoryPanel runeInventoryPanel;

    public RectTransform runePageParent;
    public RunePage runePagePrefab;

    private int currentTier;
    private int currentIndex;

    private List<RunePage> runePages = new List<RunePage>();

    void Update()
    {
    }
}
