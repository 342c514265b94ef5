// Stand-in for Unity's engine (UnityEngine.Renderer, SpriteRenderer, MeshRenderer, Material.color, TextMesh, Animator): plain data holders, nothing is drawn.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		static readonly ConditionalWeakTable<Renderer, Material> instances = new ConditionalWeakTable<Renderer, Material>();

		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		// This renderer's own material, made at first use (kept beside the renderer, so a copy made by
		// Instantiate gets its own).
		public Material material
		{
			get { return instances.GetValue(this, r => new Material { name = "Default (Instance)" }); }
			set
			{
				instances.Remove(this);
				if (value != null) instances.Add(this, value);
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public class MeshRenderer : Renderer
	{
	}

	// Unity's TextMesh needs a MeshRenderer on its object.
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		// Host API: the last trigger set, and how many were set.
		public string lastTrigger;
		public int triggerCount;

		public void SetTrigger(string name)
		{
			lastTrigger = name;
			triggerCount++;
		}
	}
}
