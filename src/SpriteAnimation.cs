/*
 * Cycles a SpriteRenderer through a list of sprites, advancing one frame each time frameSeconds of
 * game time builds up. Frames either loop or hold on the last sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour
{
    public bool loop = false;

    private SpriteRenderer spr;
    public List<Sprite> sprites;

    private int frame = 0;

    private float deltaTime = 0;
    public float frameSeconds = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        // This needs a SpriteRenderer on the same object.
        spr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        deltaTime += Time.deltaTime;

        // The while loop catches up on long frames. With frameSeconds at 0.1 and 0.25 elapsed, it
        // advances two frames and carries 0.05 over. frameSeconds must be above zero for the loop
        // to end.
        while (deltaTime >= frameSeconds) {
            deltaTime -= frameSeconds;
            frame++;

            if (loop) {
                // sprites must not be empty. With three sprites, frame 3 wraps to 0.
                frame %= sprites.Count;
            }
            else {
                if (frame >= sprites.Count)
                    frame = sprites.Count - 1;
            }
        }

        spr.sprite = sprites[frame];
    }
}
