/*
 * Places a pulsing pointer image over a target and keeps it fading in and out until hidden. For a
 * world-space target, the main camera converts the position to a screen point; for a UI target,
 * the transform position is used directly. StartFadeIn and StartFadeOut call each other on
 * completion, forming an endless loop of 0.5-second fades that stops only when Hide or a new Show
 * kills the image's tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Hand : MonoBehaviour {
	private Transform attachedTransform;
	private RectTransform attachedRectTransform;
	private Sequence fadeSequence;
	private Vector3 offset;
	private bool isWorldPos;

	public void ShowWordTransform(Transform _attachedTransform, Vector3 _offset) {
		isWorldPos = true;
		attachedTransform = _attachedTransform;
		gameObject.SetActive(true);
		offset = _offset;
		// The offset is added in world space before conversion, so the pointer sits where the
		// camera sees the target.
		transform.position = Camera.main.WorldToScreenPoint(attachedTransform.position + offset);
		// a pointer still shown from an earlier step stops its fade loop before a new one starts
		DOTween.Kill(GetComponent<Image>());
		StartFadeIn();
	}

	public void ShowRectTransform(Transform _attachedTransform, Vector3 _offset) {
		isWorldPos = false;
		attachedTransform = _attachedTransform;
		gameObject.SetActive(true);
		offset = _offset;
		// No camera conversion here: the offset is added straight to the target's transform
		// position.
		transform.position = attachedTransform.position + offset;
		DOTween.Kill(GetComponent<Image>());
		StartFadeIn();
	}

	private void StartFadeOut() {
		Image image = GetComponent<Image>();
		image.DOFade(0, 0.5f).OnComplete(StartFadeIn);
	}

	private void StartFadeIn() {
		Image image = GetComponent<Image>();
		image.DOFade(1, 0.5f).OnComplete(StartFadeOut);
	}

	public void Hide() {
		Image image = GetComponent<Image>();
		DOTween.Kill(image);
		attachedTransform = null;
		gameObject.SetActive(false);
	}
}
