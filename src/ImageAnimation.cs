/*
 * Steps a UI Image through a sprite list, one sprite every frameSeconds, either wrapping around or
 * holding on the last sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ImageAnimation : MonoBehaviour {

    private Image image;

    public List<Sprite> sprites;
	private int frame;
	private float deltaTime;
	public float frameSeconds = 1f;

	public bool loop = false;

	private void Awake() {
        image = GetComponent<Image>();
	}

	private void Update() {
		deltaTime += Time.deltaTime;
		// Catches up on several frames after a long update: with frameSeconds 0.5 and a 1.2 s
		// hitch, two frames advance and 0.2 s carries over.
		while (deltaTime >= frameSeconds) {
			deltaTime -= frameSeconds;
			frame++;

			if (loop) {
				frame %= sprites.Count;
			} else if (frame >= sprites.Count) {
				frame = sprites.Count - 1;
			}
		}
        image.sprite = sprites[frame];
	}

    public void Reset()
    {
        deltaTime = 0f;
        frame = 0;
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        image.sprite = sprites[frame];
    }
}
