/*
 * Steps through a ConversationList one entry at a time, showing each entry's speaker animation and
 * text, then slides off screen and runs the stored close action once the last entry is confirmed.
 * The next button is rewired on every step: earlier entries point it back at NextConversation, and
 * the last entry points it at the closing slide and the close action. The skip button instead
 * closes the dialog at once and runs its own action.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConversationDialog : MonoBehaviour
{
	UnityAction closeButtonAction;
	UnityAction skipButtonAction;

	// Parent Object
	// ---------------------------------
	public Image background;
	public RectTransform dialogPanel;
	public ImageAnimation speakerImageAnimation;
	public Text conversationText;
	public Button nextButton;
	public Button skipButton;

	// Local Variable
	// ---------------------------------
	int currentConversationIndex;
	ConversationList conversationList;
	ConversationData currentConversationData;

	bool isShowing = false;

	//
	// Display function
	//

	public bool IsShowing ()
	{
		return isShowing;
	}

	public void SetActiveBackground(bool active)
	{
		background.DOFade(active ? 0.85f : 0, 0.01f);
		background.enabled = active;
	}

	public string GetCurrentConversationTag() {
		return currentConversationData.tag;
	}

	public void SetCloseButtonAction(UnityAction _closeButtonAction) {
		this.closeButtonAction = _closeButtonAction;
	}

	//
	// Button Functionality
	// 

	public void SetEnableSkipButton(bool enable) {
		skipButton.gameObject.SetActive(enable);
	}

	public void SetSkipButtonAction(UnityAction skipButtonAction)
	{
		skipButton.onClick.RemoveAllListeners();

		skipButton.onClick.AddListener(
			delegate {
				// The dialog is marked as no longer showing before the slide-out starts, so
				// IsShowing already reads false during the animation.
				this.isShowing = false;
				this.dialogPanel.DOAnchorPosY(-330, 0.35f, true).OnComplete(
					delegate {
						this.SetActiveBackground(false);
						this.gameObject.SetActive(false);
					}
				);	
			}
		);

		skipButton.onClick.AddListener(skipButtonAction);
	}

	public void MoveUp(float delay) {
		this.dialogPanel.DOAnchorPosY(340, 0.35f, true);
	}

	public void MoveDown(float delay) {
		this.dialogPanel.DOAnchorPosY(25, 0.35f, true);
	}

	public void ShowConversation(ConversationList _conversationList)
	{
		isShowing = true;

		gameObject.SetActive(true);
		SetActiveBackground(false);

		dialogPanel.DOAnchorPosY(25, 0.35f, true);

		currentConversationIndex = 0;

		conversationList = _conversationList;
		NextConversation();
	}

	public void EnableNextButton()
	{
		nextButton.interactable = true;
	}

	public void NextConversation ()
	{
		currentConversationData = conversationList.GetConversationData(currentConversationIndex);

		// Entries flagged with a condition lock the next button until some other code calls
		// EnableNextButton.
		nextButton.interactable = !currentConversationData.hasCondition;

		// After this increment the index points past the shown entry, so the check below asks
		// whether another entry follows. With three entries, showing index 2 leaves the index at
		// 3, which equals the count and takes the closing branch.
		currentConversationIndex++;

		speakerImageAnimation.sprites = currentConversationData.speakerSprites;
		// Conversation text uses *n as its line-break marker.
		conversationText.text = currentConversationData.conversationString.Replace("*n", "\n");
		if (currentConversationIndex < conversationList.GetTotalConversation())
		{
			nextButton.onClick.RemoveAllListeners();

			// run call back before going to next screen
			if (currentConversationData.GetCallback() != null)
				currentConversationData.GetCallback()();

			this.nextButton.onClick.AddListener(NextConversation);
		}
		else
		{
			isShowing = false;
			nextButton.onClick.RemoveAllListeners();

			nextButton.onClick.AddListener(
				delegate
				{
					this.dialogPanel.DOAnchorPosY(-330, 0.35f, true).OnComplete(
						delegate {
							this.SetActiveBackground(false);
							this.gameObject.SetActive(false);
						}
					);					
				}
			);

			if (this.closeButtonAction != null) {
				nextButton.onClick.AddListener(this.closeButtonAction);
			}
		}
	}
}
