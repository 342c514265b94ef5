/*
 * Fills one BossPanel per child of bossPanel with a boss's data and equipment, then slides the
 * whole panel up to show it and down off screen to hide it. Init matches child panels to boss keys
 * by position, so it must run before Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ArtifactPanel : MonoBehaviour
{
	public RectTransform panel;
	public GameObject bossPanel;

	List<BossPanel> bossPanels;

	public void Init()
	{
		this.bossPanels = new List<BossPanel>();
		foreach (Transform child in this.bossPanel.transform) {
			this.bossPanels.Add(child.GetComponent<BossPanel>());
		}

		List<string> bossList = GameContants.GetBossList();
		// Child i shows boss key i, so the boss key list needs at least as many entries as there
		// are child panels.
		for(int i=0; i!=this.bossPanels.Count; ++i)
		{
			Boss bossData = GameDataManager.Instance.GetBossData(bossList[i]);
			BossEquipment equipment = GameDataManager.Instance.GetBossEquipment(bossList[i]);
			this.bossPanels[i].Init();
			this.bossPanels[i].ShowData(bossData, equipment);
		}
	}

	public void Show()
	{	
		SoundManager.Instance.PlayOpenWindowSound();

		gameObject.SetActive(true);
		panel.DOAnchorPosY(-70, GameContants.Values.PANEL_MOVE_UP_TIME, true).
						OnComplete (
						delegate
						{
							
						}
						);
	}
	
	public void Hide()
	{
		panel.DOAnchorPosY(-1870, GameContants.Values.PANEL_MOVE_DOWN_TIME, true).
						OnComplete (
						delegate
						{
							gameObject.SetActive(false);
						}
						);
	}
	
}
