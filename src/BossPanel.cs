/*
 * Fills and animates a panel that shows one boss, with its name and its equipment artifacts, and
 * uses the saved game to decide what is revealed. Init must run before ShowData, because ShowData
 * indexes the fxColors list that Init builds in the same order as equipqmentIcons. Show activates
 * the panel and slides it to y 0. Hide slides it down and deactivates it only when that tween
 * ends.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BossPanel : MonoBehaviour
{
    public RectTransform panel;
    public Text bossNameText;
    public ImageAnimation imageAnimation;
    public _2dxFX_Color bossFxColor;
    public List<Image> equipqmentIcons;
    public List<Text> statTexts;
    public Button mainMenuButton;
    public Button continueButton;
    public Button restartButton;

    private List<_2dxFX_Color> fxColors;

    public void Init()
    {
        fxColors = new List<_2dxFX_Color>();
        foreach (Image equipmentIcon in equipqmentIcons)
        {
            fxColors.Add(equipmentIcon.GetComponent<_2dxFX_Color>());
        }
        SetEnableMainMenuButton(false);
    }

    public void ShowData(Boss boss, BossEquipment bossEquipment)
    {
        bool hasMetBoss = GameDataManager.Instance.GetNewSavedGame().HasMetThisBoss(boss.bossKey);
        // An unmet boss gets a masked name that keeps its line breaks, so "Fire\nKing" becomes
        // "????\n????".
        bossNameText.text = hasMetBoss ? boss.unitName : new string(boss.unitName.Select(r => r == '\n' ? '\n' : '?').ToArray());
        bossFxColor.enabled = !hasMetBoss;
        imageAnimation.sprites = boss.GetComponent<SpriteAnimation>().sprites;

        List<bool> artifactList = GameDataManager.Instance.GetNewSavedGame().GetArtifactList(boss.bossKey);
        // The loop runs over bossEquipment.icons, so equipqmentIcons, fxColors, statTexts and the
        // saved artifact list must each hold at least that many entries.
        for (int i = 0; i != bossEquipment.icons.Count; i++)
        {
            equipqmentIcons[i].sprite = bossEquipment.icons[i];
            // The _2dxFX_Color component is switched on for artifacts not yet owned, in the same
            // way bossFxColor is switched on for an unmet boss.
            fxColors[i].enabled = !artifactList[i];
            statTexts[i].text = ArtifactStatsGenerator.GetArtifactStatsString(i, artifactList[i]);
        }
    }

    public void SetEnableMainMenuButton(bool enable)
    {
        if (mainMenuButton != null)
        {
            mainMenuButton.gameObject.SetActive(enable);
        }
    }

    public void SetEnableContinueButton(bool enable)
    {
        if (continueButton != null)
        {
            continueButton.gameObject.SetActive(enable);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        panel.DOAnchorPosY(0f, GameContants.Values.PANEL_MOVE_UP_TIME).OnComplete(() =>
        {
        });
    }

    public void Hide()
    {
        panel.DOAnchorPosY(-1700f, GameContants.Values.PANEL_MOVE_DOWN_TIME).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
