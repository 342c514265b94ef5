/*
 * Declares a no-argument void delegate plus two enums: Dynamic or Static sprite mode, and
 * SpriteRenderer or ImageRenderer.
 */
using UnityEngine;
using UnityEngine.Events;
namespace SpriteToParticlesAsset
{
	public delegate void SimpleEvent ();

	public enum SpriteMode { Dynamic, Static }
	public enum RenderSystemUsing { SpriteRenderer, ImageRenderer}
}
