// Stand-in for the Sprite To Particles asset (SpriteToParticlesAsset.SpriteToParticles): a component holding the emission rate and sprite renderer; no particles are made.
using UnityEngine;

namespace SpriteToParticlesAsset
{
    public class SpriteToParticles : MonoBehaviour
    {
        public float EmissionRate;
        public SpriteRenderer spriteRenderer;

        public void SetSpriteRenderer(SpriteRenderer renderer)
        {
            spriteRenderer = renderer;
        }
    }
}
