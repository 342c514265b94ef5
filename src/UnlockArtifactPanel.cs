/*
 * Panel that shows the icon of a newly unlocked artifact and slides up to show it and down to hide
 * it. Show picks the icon from the boss equipment found by bossKey, at position artifactIndex.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnlockArtifactPanel : MonoBehaviour {
    public RectTransform panel;
    public Image         artifactImage;

    public void Show(string bossKey, int artifactIndex) {
        var       boss = GameDataManager.Instance.GetBossData(bossKey);
        var bossEquipment = GameDataManager.Instance.GetBossEquipment(bossKey);
        // artifactIndex must be a valid index into the boss equipment's icons.
        artifactImage.sprite = bossEquipment.icons[artifactIndex];
        
        gameObject.SetActive(true);
        panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME).OnComplete(() => {
            
        });
    }

    public void Hide() {
        // The object is deactivated only after the slide-out finishes.
        panel.DOAnchorPosY(-1600, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() => {
            gameObject.SetActive(false);
        });
    }
}
