/*
 * Declares SimpleEvent, a delegate type that takes no arguments and returns nothing.
 */
using UnityEngine;

namespace SpriteParticleEmitter
{
	public delegate void SimpleEvent ();
}
