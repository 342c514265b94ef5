/*
 * Offers a chest of one equipment type at a chosen rank, shown as tier rank + 1. UpdateData
 * recomputes the gold and gem prices for that rank and caches them for the getters, so callers
 * read the prices that are on screen.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MysteriousChestPanel : MonoBehaviour
{
    public RectTransform panel;
    public Text tierLimitText;
    public Text descriptionText;
    public Button nextButton;
    public Button previousButton;
    public Button openButton;
    public Text goldPriceText;
    public Text gemPriceText;

    private long goldPrice;
    private int gemPrice;
    private int rank;

    private string equipmentType;

    public long GetGoldPrice()
    {
        return goldPrice;
    }

    public int GetGemPrice()
    {
        return gemPrice;
    }

    public int GetCurrentRank()
    {
        return rank;
    }

    public void Show(string equipmentType, bool resetRank)
    {
        if (resetRank)
        {
            rank = 0;
        }

        // Rings ignore resetRank and use the current universe instead: universe 3 gives rank 2,
        // shown as Tier 3. The rank buttons are hidden for rings.
        if (equipmentType.Equals(GameContants.EquipmentSubType.Ring.Value))
        {
            rank = GameDataManager.Instance.GetNewSavedGame().currentUniverse - 1;
        }

        this.equipmentType = equipmentType;

        UpdateData();
        gameObject.SetActive(true);
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME);
    }

    public void Hide()
    {
        panel.DOAnchorPosY(-780, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => { gameObject.SetActive(false); });
    }

    /// <summary>
    /// NextRank and PreviousRank change the rank only within their bounds, then redraw with the new
    /// prices.
    /// </summary>
    public void NextRank()
    {
        if (rank < 20)
        {
            rank++;
            UpdateData();
        }
    }

    public void PreviousRank()
    {
        if (rank > 0)
        {
            rank--;
            UpdateData();
        }
    }

    private void UpdateData()
    {
        var isRing = equipmentType.Equals(GameContants.EquipmentSubType.Ring.Value);
        nextButton.gameObject.SetActive(!isRing);
        previousButton.gameObject.SetActive(!isRing);
        tierLimitText.text = $"Tier {rank + 1}";
        descriptionText.text = $"Get Random {equipmentType}\nwith bonus stats";
        goldPrice = GameContants.GetMysteriousChestGoldPrice(rank, isRing);
        goldPriceText.text = $"{GameContants.NumberToString(goldPrice)}";
        gemPrice = GameContants.GetMysteriousChestGemPrice(rank, isRing);
        gemPriceText.text = $"{gemPrice}";

        // Only gold is checked here; the gem price is shown but enables nothing.
        openButton.interactable = goldPrice <= GameDataManager.Instance.GetNewSavedGame().GetGold();
        nextButton.interactable = rank < 19;
        previousButton.interactable = rank > 0;
        Debug.Log("rank: " + rank);
    }
}
