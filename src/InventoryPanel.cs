/*
 * Lets the player pick equipment for one party member from owned items of one type, 15 per page.
 * Init caches the slot children once. Show picks the weapon sub-type for the member's hero class,
 * or rings, and builds the owned list and page count. UpdateInventory draws slot 0 as the equipped
 * item and slots 1 to 15 as the current page. Init must run before any Show, and equipmentType
 * must be set through Show(int, string) before Show(int) or the paging methods use it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InventoryPanel : MonoBehaviour
{
	public RectTransform mainPanel;
	public Transform slotPanel;
	public Button closeButton;

	public Text equipmentTypeText;
	public Text pageText;
	public Button nextButton;
	public Button previousButton;

	public EquipmentDetailPanel equipmentDetailPanel;

	public Sprite normalSlotBackground;
	public Sprite enchatedSlotBackground;
	public Sprite legendarySlotBackground;

	/// <summary>
	/// These three lists line up by index with the children of slotPanel. Entry 0 is the equipped
	/// item and remove slot, and entries 1 to 15 are page slots.
	/// </summary>
	private List<Image> slotIcons;
	private List<Button> slots;
	private List<Image> slotBackgrounds;

	/// <summary>
	/// Danh sách equipment trong game.
	/// </summary>
	private EquipmentDatabase weaponDatabase;

	///
	/// <list type="bullet">
	/// <listheader>
	/// <description>Danh sách equipment đang được sở hữu (có trong kho đồ).</description>
	/// </listheader>
	/// </list>
	private List<SavedInventory.SavedEquipment> savedEquipments;

	private int currentPage;
	private int maxPage;

	/// <summary>
	/// The party slot being edited; only the two-argument overloads of Show set it.
	/// </summary>
	private int partySlotIndex;

	/// <summary>
	/// sword, shield, chest, hat, shorts, gloves
	/// </summary>
	private string equipmentType;

	private UnityAction onShowEquipmentPanelListener;

	public void SetOnShowedEquipmentPanelListener(UnityAction onShowEquipmentPanelListener)
	{
		this.onShowEquipmentPanelListener = onShowEquipmentPanelListener;
	}

	/// <summary>
	/// The listener stored by SetOnShowedEquipmentPanelListener is read here, so it must be set
	/// before Init for slot taps to call it.
	/// </summary>
	public void Init()
	{
		weaponDatabase = GameDataManager.Instance.equipmentDatabase;

		currentPage = 0;
		slotIcons = new List<Image>();
		slots = new List<Button>();
		slotBackgrounds = new List<Image>();
		for (int i = 0; i != slotPanel.childCount; i++)
		{
			var slot = slotPanel.GetChild(i);

			var icon = slot.Find("Icon").GetComponent<Image>();
			slotIcons.Add(icon);

			// A per-iteration copy is captured because all lambdas would otherwise share the loop
			// variable and see its final value.
			int index = i;
			var button = slot.GetComponent<Button>();
			// Clearing listeners first stops a repeated Init from stacking handlers on the same
			// buttons.
			button.onClick.RemoveAllListeners();
			slotBackgrounds.Add(button.GetComponent<Image>());
			if (i == 0)
			{
				button.onClick.AddListener(ShowRemovePanel);
			}
			else
			{
				button.onClick.AddListener(()=>{
					ShowEquipmentPanel(index);
				});
			}
			button.onClick.AddListener(onShowEquipmentPanelListener);
			
			slots.Add(button);
		}
	}

	public void Show(int partySlotIndex)
	{
		SoundManager.Instance.PlayOpenWindowSound();
		
		// Show list equipments
		string heroClass = GameDataManager.Instance.GetNewSavedGame().GetHeroClassFromPartyIndex(partySlotIndex);

		SavedInventory savedInventory = GameDataManager.Instance.GetSavedInventory();
		// Weapons use the sub-type tied to the member's hero class; every other type lists rings.
		if (equipmentType.Equals(GameContants.EquipmentType.Weapon.Value))
		{
			string weaponType = GameContants.GetEquipmentTypeForHero(heroClass);
			equipmentTypeText.text = weaponType;
			savedEquipments = savedInventory.GetEquipmentListBySubType(weaponType);
		}
		else
		{
			// Ring
			equipmentTypeText.text = GameContants.EquipmentSubType.Ring.Value;
			savedEquipments = savedInventory.GetEquipmentListBySubType(GameContants.EquipmentSubType.Ring.Value);
		}

		Debug.Log("inventory: " + savedEquipments.Count);
		// This works out to ceiling division with a minimum of one page. 31 items give 31/15 = 2
		// and 31 % 30 = 1, so 3 pages; 30 items give 2 pages; 0 items give 1 page.
		maxPage = savedEquipments.Count / 15;

		if (maxPage > 0)
		{
			if (savedEquipments.Count % (maxPage * 15) > 0)
			{
				maxPage++;
			}
		}
		else
		{
			maxPage++;
		}

		// A list shorter than the page kept from the last show goes back to its last page.
		currentPage = Mathf.Min(currentPage, maxPage - 1);
		pageText.text = $"{currentPage + 1}/{maxPage}";
		UpdatePageButton();
		UpdateInventory();

		gameObject.SetActive(true);
		mainPanel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME);
	}

	public void Show(int partySlotIndex, string equipmentType)
	{
		this.partySlotIndex = partySlotIndex;
		this.equipmentType = equipmentType;
		Show(partySlotIndex);
	}

	/// <summary>
	/// Show sau khi mua trang bị xong.
	/// </summary>
	/// <param name="partySlotIndex"></param>
	/// <param name="promptHeroPanel"></param>
	public void Show(int partySlotIndex, PromptHeroPanel promptHeroPanel)
	{
		// Reuses the owned list from the last Show instead of querying the inventory again, and
		// keeps currentPage unchanged.
		this.partySlotIndex = partySlotIndex;

		Debug.Log("inventory: " + savedEquipments.Count);
		maxPage = savedEquipments.Count / 15;
		if (maxPage == 0 || savedEquipments.Count % (maxPage * 15) > 0)
		{
			maxPage++;
		}

		pageText.text = $"{currentPage + 1}/{maxPage}";
		UpdatePageButton();
		UpdateInventory();

		gameObject.SetActive(true);
		mainPanel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME);
	}

	public void UpdatePageButton()
	{
		nextButton.interactable = currentPage < maxPage - 1;
		previousButton.interactable = currentPage > 0;
	}

	public void UpdateInventory()
	{
		SavedInventory savedInventory = GameDataManager.Instance.GetSavedInventory();
		var partyMemberEquipment = savedInventory.GetPartyMemberEquipment(partySlotIndex);
		
		// An index of -1 means nothing of this type is equipped; slot 0 is then disabled and its
		// icon hidden.
		var equippedIndex = partyMemberEquipment.equipments[equipmentType];

		var removeBtn = slots[0];
		removeBtn.interactable = equippedIndex > -1;
		slotIcons[0].gameObject.SetActive(equippedIndex > -1);
		if (equippedIndex > -1)
		{
			SavedInventory.SavedEquipment savedEquipment = savedInventory.GetEquipment(equippedIndex);
			Equipment equipment = weaponDatabase.GetEquipment(savedEquipment);
			slotIcons[0].sprite = equipment.equipmentSprite;
		}

		int startIndex = GetStartIndex();
		// Slot i + 1 shows item startIndex + i, so on the second page slot 1 shows item 15. Slots
		// past the end of the list are hidden.
		for (int i = 0; i != 15; i++)
		{
			int inventoryIndex = i + startIndex;
			int slotIndex = i + 1;
			if (inventoryIndex < savedEquipments.Count)
			{
				SavedInventory.SavedEquipment savedEquipment = savedEquipments[inventoryIndex];
				Equipment equipment = weaponDatabase.GetEquipment(savedEquipment);
				
				// Legendary is checked before enchanted, so an item that is both gets the
				// legendary background.
				if (equipment.IsLegendary())
				{
					slotBackgrounds[slotIndex].sprite = legendarySlotBackground;
				}else if (equipment.IsEnchanted())
				{
					slotBackgrounds[slotIndex].sprite = enchatedSlotBackground;
				}
				else
				{
					slotBackgrounds[slotIndex].sprite = normalSlotBackground;
				}
				
				slotIcons[slotIndex].sprite = equipment.equipmentSprite;
				slots[slotIndex].gameObject.SetActive(true);
			}
			else
			{
				slots[slotIndex].gameObject.SetActive(false);
			}
		}
	}

	public void NextPage()
	{
		currentPage++;
		pageText.text = $"{currentPage + 1}/{maxPage}";
		UpdatePageButton();
		UpdateInventory();
	}

	public void PreviousPage()
	{
		currentPage--;
		Debug.Log("PreviousPage: " + currentPage);
		pageText.text = $"{currentPage + 1}/{maxPage}";
		UpdatePageButton();
		UpdateInventory();
	}

	public void Hide(bool active)
	{
		// active decides whether the object stays active once the slide ends.
		weaponDatabase.ClearInventory();
		mainPanel.DOAnchorPosY(-1700, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => { gameObject.SetActive(active); });
	}

	public void SetEnabledCloseButton(bool enable)
	{
		closeButton.interactable = enable;
	}

	/// <summary>
	/// show form up to equip inventory item.
	/// </summary>
	/// <param name="index"></param>
	public void ShowEquipmentPanel(int index)
	{
		int startIndex = GetStartIndex();
		// index is the tapped child index, 1 to 15, so subtracting 1 skips the remove slot.
		// Tapping slot 3 on page two picks item 15 + 3 - 1 = 17.
		int inventoryIndex = startIndex + index - 1;
		Debug.Log("index: " + index + ", inventory: " + inventoryIndex);
		SavedInventory.SavedEquipment savedEquipment = savedEquipments[inventoryIndex];
		equipmentDetailPanel.ShowWithEquipButton(partySlotIndex, equipmentType, savedEquipment);
	}

	/// <summary>
	/// Show form to unequip inventory item
	/// </summary>
	public void ShowRemovePanel()
	{
		SavedInventory savedInventory = GameDataManager.Instance.GetSavedInventory();

		var equipments = savedInventory.GetPartyMemberEquipment(partySlotIndex);

		// The slot 0 button that calls this is interactable only while UpdateInventory finds an
		// equipped item.
		int equippedIndex = equipments.equipments[equipmentType];
		equipmentDetailPanel.ShowWithRemoveButton(partySlotIndex, equipmentType,
			savedInventory.GetEquipment(equippedIndex));
	}

	private int GetStartIndex()
	{
		return 15 * currentPage;
	}
}
