/*
 * Opens the chest window for one equipment key. It always shows the mysterious chest panel and
 * shows the legendary chest panel only when the key is not the ring subtype. Show(string) stores
 * the key, and Show() and IsRing reuse it later, so Show() needs an earlier Show(string) or IsRing
 * compares a null key. Hide keeps its tween in hideSeq so that a later reopen can stop it.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ChestPanel : MonoBehaviour
{
    public RectTransform panel;
    public RectTransform ringPanel;
    public HorizontalScrollSnap scroll;
    public MysteriousChestPanel mysteriousChestPanel;
    public LegendaryChestPanel legendarychestPanel;

    public ChestEquipmentShopDetailPanel chestEquipmentDetailPanel;

    private Sequence hideSeq;

    private string equipmentKey;

    private bool IsRing()
    {
        return equipmentKey.Equals(GameContants.EquipmentSubType.Ring.Value);
    }

    public void Show(string equipmentKey)
    {
        // Killing a running hide stops its OnComplete from deactivating the panel right after this
        // reopen.
        if (hideSeq != null && hideSeq.IsPlaying())
        {
            hideSeq.Kill();
        }
        SoundManager.Instance.PlayOpenWindowSound();
        this.equipmentKey = equipmentKey;
        gameObject.SetActive(true);
        bool isRing = IsRing();
        // For the ring key the legendary panel is deactivated and is not filled.
        legendarychestPanel.gameObject.SetActive(!isRing);
        if (!isRing)
        {
            legendarychestPanel.Show(equipmentKey);
        }

        mysteriousChestPanel.Show(equipmentKey, true);
        panel.DOAnchorPosY(-20f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    /// <summary>
    /// Reopens with the last key. Like Show(string), it kills a running hide tween.
    /// </summary>
    public void Show()
    {
        if (hideSeq != null && hideSeq.IsPlaying())
        {
            hideSeq.Kill();
        }
        SoundManager.Instance.PlayOpenWindowSound();
        gameObject.SetActive(true);
        bool isRing = IsRing();
        legendarychestPanel.gameObject.SetActive(!isRing);
        if (!isRing) legendarychestPanel.Show(equipmentKey);
        mysteriousChestPanel.Show(equipmentKey, true);
        panel.DOAnchorPosY(-20f, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide()
    {
        hideSeq = DOTween.Sequence().Append(panel.DOAnchorPosY(-1450f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// These getters forward to the mysterious chest panel.
    /// </summary>
    public int GetCurrentMysteriousChestRank()
    {
        return mysteriousChestPanel.GetCurrentRank();
    }

    public long GetMysteriousChestGoldPrice()
    {
        return mysteriousChestPanel.GetGoldPrice();
    }

    public int GetMysteriousChestGemPrice()
    {
        return mysteriousChestPanel.GetGemPrice();
    }
}
