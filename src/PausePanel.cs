/*
 * Slides the pause panel in after refreshing the music and sound labels and icons, and slides it
 * out to unpause the run. Hide and ClickResume move the panel to different off-screen heights, and
 * both unpause only when their slide finishes. The toggles flip the manager's volume and redraw
 * the matching label and icon.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour
{
	public RectTransform panel;
	public Text bgmText;
	public Image musicImage;
	public Sprite musicOnSprite;
	public Sprite musicOffSprite;
	
	public Text soundText;
	public Image soundImage;
	public Sprite soundOnSprite;
	public Sprite soundOffSprite;

	public void Show()
	{
		UpdateBgm();
		UpdateSound();
		
		gameObject.SetActive(true);
		panel.DOAnchorPosY(0, GameContants.Values.PANEL_MOVE_UP_TIME, true);	
	}

	public void Hide()
	{
		MonetizationManager.Instance.HideAdmobBanner();

		panel.DOAnchorPosY(-1400, GameContants.Values.PANEL_MOVE_DOWN_TIME, true).
												OnComplete (
						delegate
						{
							GameplayManager.Instance.SetPause(false);
							gameObject.SetActive(false);
						}
					);				
	}
	
	void UpdateBgm()
	{
		bool isOn = MusicManager.Instance.IsVolumeOn();
		
		// The label reads Music on one line and On or Off on the next.
		bgmText.text = string.Format("Music\n{0}", isOn ? "On" : "Off");
		musicImage.sprite = isOn ? musicOnSprite : musicOffSprite;
	}

	void UpdateSound()
	{
		bool isOn = SoundManager.Instance.IsVolumeOn();
		
		soundText.text = string.Format("Sound FX\n{0}", isOn ? "On" : "Off");
		soundImage.sprite = isOn ? soundOnSprite : soundOffSprite;
	}

	//
	// Callback 
	// 

	public void ClickBgm()
	{
		MusicManager.Instance.SwitchVolume();
		UpdateBgm();
	}

	public void ClickSound()
	{
		SoundManager.Instance.SwitchVolume();
		UpdateSound();
	}

	public void ClickResume()
	{
		panel.DOAnchorPosY(-820, GameContants.Values.PANEL_MOVE_DOWN_TIME, true).
						OnComplete (
						delegate
						{
							GameplayManager.Instance.SetPause(false);
							gameObject.SetActive(false);
						}
					);
	}

	/// <summary>
	/// Ends the game straight away, without unpausing or sliding the panel out.
	/// </summary>
	public void ClickMainMenu()
	{
		MonetizationManager.Instance.HideAdmobBanner();
		GameManager.Instance.EndGame();
	}
}
