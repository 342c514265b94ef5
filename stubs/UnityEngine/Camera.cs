// Stand-in for Unity's engine (UnityEngine.Camera): no drawing; real screen<->world maths for orthographic and perspective cameras.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The screen is a portrait phone, ScreenWidth x ScreenHeight pixels, origin bottom-left.
	/// A camera looks along its transform's forward (+z when unrotated) from its position.
	/// Orthographic: orthographicSize is half the view height in world units, width = height * aspect.
	/// Perspective: fieldOfView is the vertical angle in degrees; a screen point's z is its distance
	/// along the view direction.
	/// </summary>
	public class Camera : Behaviour
	{
		// Host API: the simulated screen size in pixels.
		public static int ScreenWidth = 1080;
		public static int ScreenHeight = 1920;

		// Unity's defaults for a new camera.
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		// Width over height of the screen.
		public float aspect
		{
			get { return (float)ScreenWidth / ScreenHeight; }
		}

		// The first active, enabled camera tagged "MainCamera", else the first active, enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.enabled) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		void HalfExtents(float depth, out float halfWidth, out float halfHeight)
		{
			if (orthographic)
				halfHeight = orthographicSize;
			else
				halfHeight = depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfWidth = halfHeight * aspect;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfExtents(position.z, out hw, out hh);
			Vector3 local = new Vector3(
				(position.x / ScreenWidth * 2f - 1f) * hw,
				(position.y / ScreenHeight * 2f - 1f) * hh,
				position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Quaternion inverse = new Quaternion(-r.x, -r.y, -r.z, r.w);
			Vector3 local = inverse * (position - transform.position);
			float hw, hh;
			HalfExtents(local.z, out hw, out hh);
			return new Vector3(
				(local.x / hw + 1f) * 0.5f * ScreenWidth,
				(local.y / hh + 1f) * 0.5f * ScreenHeight,
				local.z);
		}
	}
}
