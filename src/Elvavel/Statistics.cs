using UnityEngine;

namespace Elvavel
{
	[System.Serializable]
	/// <summary>
	/// Statistics for any <see cref="Elvavel.Actor"/> which is a collection of <see cref="Attribute"/>s.
	/// </summary>
	public class Statistics
	{
		/// <summary>
		/// Health of an <see cref="Actor"/>. Once it reaches its minimum value, the <see cref="Actor"/> will die.
		/// </summary>
		[Tooltip("Health of an Actor. Once it reaches its minimum value, the Actor will die.")]
		public Attribute health = new Attribute();
		/// <summary>
		/// Attack power of an <see cref="Actor"/>. Its value represents how much health to take away from an enemy <see cref="Actor"/>.
		/// </summary>
		[Tooltip("Attack power of an Actor. Its value represents how much health to take away from an enemy Actor.")]
		public Attribute attack = new Attribute();
		/// <summary>
		/// Mana of an <see cref="Actor"/>. It is automatically depleted when using <see cref="Action"/>s which consume Mana.
		/// </summary>
		[Tooltip("Mana of an Actor. It is automatically depleted when using Actions which consume Mana.")]
		public Attribute mana = new Attribute();
		/// <summary>
		/// Change to dodge an incoming attack. Should range from 0% to 100%.
		/// </summary>
		[Tooltip("Change to dodge an incoming attack. Should range from 0% to 100%.")]
		public Attribute evasionChance = new Attribute();
		/// <summary>
		/// Chance to land a critical when attacking. Should range from 0% to 100%.
		/// </summary>
		[Tooltip("Chance to land a critical when attacking. Should range from 0% to 100%.")]
		public Attribute criticalChance = new Attribute();
		/// <summary>
		/// How much damage is increased by when a critical hit is landed. A value of 1 means 1% more damage.
		/// </summary>
		[Tooltip("How much damage is increased by when a critical hit is landed. A value of 1 means 1% more damage.")]
		public Attribute criticalDamage = new Attribute();
		/// <summary>
		/// How fast an <see cref="Actor"/> moves around the map (Default value should be 100).
		/// </summary>
		[Tooltip("How fast an Actor moves around the map (Default value should be 100).")]
		public Attribute movementSpeed = new Attribute();
		/// <summary>
		/// An <see cref="Actor"/>'s energy value is looked at closely by the turn-based system. Do not manually modify unless you know what you're doing.
		/// </summary>
		[Tooltip("An Actor's energy value is looked at closely by the turn-based system. Do not manually modify unless you know what you're doing.")]
		public Attribute energy = new Attribute();
		/// <summary>
		/// How much experience this <see cref="Actor"/> yields when it dies.
		/// </summary>
		[Tooltip("How much experience this Actor yields when it dies.")]
		public Attribute experienceYield = new Attribute();

		public Statistics() {
		}
		/// <summary>
		/// An easy way to replace all data from one Statistics object to another.
		/// </summary>
		/// <param name="a">The new values to overwrite current statistics with.</param>
		public void Set(Statistics a) {
			health.Set (a.health);
			attack.Set (a.attack);
			mana.Set (a.mana);
			evasionChance.Set (a.evasionChance);
			criticalChance.Set (a.criticalChance);
			criticalDamage.Set (a.criticalDamage);
			movementSpeed.Set(a.movementSpeed);
			experienceYield.Set(a.experienceYield);
		}
		/// <summary>
		/// Each attribute is replaced by a new summed instance whose current is set to its full
		/// Max, and its max limit is dropped.
		/// </summary>
		public void Add(Statistics a) {
			health += a.health;
			attack += a.attack;
			mana += a.mana;
			evasionChance += a.evasionChance;
			criticalChance += a.criticalChance;
			criticalDamage += a.criticalDamage;
			movementSpeed += a.movementSpeed;
			experienceYield += a.experienceYield;
		}

		/// <summary>
		/// Nine attributes, each with three values, are written in a fixed order including energy;
		/// Deserialize must read them in the same order.
		/// </summary>
		public string Serialize(Framework.LoadStyle loadStyle) {
			string dataString = string.Empty;

			dataString += health.Serialize (loadStyle);
			dataString += attack.Serialize (loadStyle);
			dataString += mana.Serialize (loadStyle);
			dataString += evasionChance.Serialize (loadStyle);
			dataString += criticalChance.Serialize (loadStyle);
			dataString += criticalDamage.Serialize (loadStyle);
			dataString += movementSpeed.Serialize (loadStyle);
			dataString += energy.Serialize (loadStyle);
			dataString += experienceYield.Serialize (loadStyle);
			dataString += " | ";

			return dataString;
		}
		public void Deserialize(Framework.LoadStyle loadStyle, string fileLine) {
			// Each attribute consumes exactly three tokens in order, so 27 numbers are needed; a
			// missing one throws.
			string[] tempBuffer = fileLine.Split (' ');

			int count = 0;
			// C# evaluates operands left to right, so the three count++ reads take consecutive
			// tokens.
			health.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
			attack.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
			mana.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
			evasionChance.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
			criticalChance.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
			criticalDamage.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
			movementSpeed.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
			energy.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
			experienceYield.Deserialize (loadStyle, tempBuffer[count++] + " " + tempBuffer[count++] + " " + tempBuffer[count++]);
		}
	}
}
