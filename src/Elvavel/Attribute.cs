using System;
using UnityEngine;

namespace Elvavel
{
	[System.Serializable]
	/// <summary>
	/// The foundation of an Actor. Attributes basically represent 3 values, a current value, a maximum value, and a percentage.
	/// </summary>
	public class Attribute
	{
		[SerializeField]
		float _current = 0;
		[SerializeField]
		float _max = 0;
		[SerializeField]
		float _percentage = 0;

		float _maxLimit = 0;

		/// <summary>
		/// Gets the current.
		/// </summary>
		/// <value>The current.</value>
		public float Current {
			get{ return _current;  }
		}

		/// <summary>
		/// Gets the max.
		/// </summary>
		/// <value>The max.</value>
		public float Max {
			// Max applies the percentage on top of the base max and rounds up, e.g. base 10 with
			// 15% gives ceil(11.5) = 12.
			get{ return (float)System.Math.Ceiling(_max * (1.0f + (_percentage / 100.0f))); }
		}
		public float Percentage {
			get{ return _percentage; }
		}

		/// <summary>
		/// A ratio representing Current / Max.
		/// </summary>
		/// <value>The ratio.</value>
		public float Ratio {
			get {
				// Max of zero makes this division return infinity or NaN.
				return Current / Max;
			}
		}

		float _MaxAdd {
			// Unlike Max, this rounds to nearest instead of rounding up.
			get { return (float)System.Math.Round((_max * _percentage / 100.0f)); }
		}

		public void SetMaxLimit(float maxLimit)
		{
			_maxLimit = maxLimit;
		}

		public void CheckMaxLimit()
		{
			// A max limit of zero means no limit is set, so nothing is clamped.
			if (Math.Abs (_maxLimit) < Double.Epsilon) {
				return;
			}

			if (_max >= _maxLimit) {
				_max = _maxLimit;	
			}
		}

		/// <summary>
		/// Sets the current and maximum values of this attribute.
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="max">Max.</param>
		public void Set(float current, float max) {
			_current = current;
			_max = max;

			CheckMaxLimit ();
		}
		public void Set(Attribute a) {
			_current = a._current;
			_max = a._max;
			_percentage = a._percentage;
			CheckMaxLimit ();
		}
		public void Modify(float currentValue) {
			// Current is clamped to the range 0 to Max, with Max including the percentage bonus.
			_current = Mathf.Clamp (_current + currentValue, 0, Max);
			CheckMaxLimit ();
		}
		public void Modify(float currentValue, float maxValue) {
			_current += currentValue;
			_max += maxValue;
			// The limit is applied first, so current is clamped to the limited Max.
			CheckMaxLimit ();
			// Values below 1 are treated as depleted and snap to 0, so a fractional remainder
			// never counts as alive.
			if (Current < 1) {
				_current = 0;
			}
			if (Current >= Max) {
				_current = Max;
			}
		}
		public void SetCurrent(float value) {
			_current = value;
			if (_current < 1) {
				_current = 0;
			}
			CheckMaxLimit ();
		}
		public void ModifyMax(float value) {
			_max += value;
			CheckMaxLimit ();
		}
		public void ModifyPercentage(float value) {
			// The percentage is not checked against the max limit, so Max can exceed the limit
			// through the bonus.
			_percentage += value;
		}

		/// <summary>
		/// Determines whether this instance has reached its minimum value.
		/// </summary>
		/// <returns><c>true</c> if this instance reached min; otherwise, <c>false</c>.</returns>
		public bool ReachedMin() {
			// Casting to int truncates, so any current below 1 counts as reaching the minimum.
			return (int)Current <= 0;
		}
		/// <summary>
		/// Determines whether this instance has reached its maximum value.
		/// </summary>
		/// <returns><c>true</c> if this instance has reached its max value; otherwise, <c>false</c>.</returns>
		public bool ReachedMax() {
			return Current >= Max;
		}
		/// <summary>
		/// Adds two attributes together.
		/// </summary>
		/// <param name="a">The first attribute.</param>
		/// <param name="b">The second attribute.</param>
		public static Attribute operator+(Attribute a, Attribute b) {
			Attribute c = new Attribute ();
			c._current = a._current + b._current;
			c._max = a._max + b._max;
			c._percentage = a._percentage + b._percentage;
			// The sum starts full: current is reset to the combined Max, and the summed current is
			// discarded.
			c._current = c.Max;

			// The new instance has no max limit of its own, so this check never clamps here.
			c.CheckMaxLimit ();
			return c;
		}

		public string Serialize(Framework.LoadStyle loadStyle) {
			string dataString = string.Empty;

			dataString += _current.ToString () + " ";
			dataString += _max.ToString () + " ";
			dataString += _percentage.ToString () + " ";

			return dataString;
		}
		public void Deserialize(Framework.LoadStyle loadStyle, string fileLine) {
			// The line must hold at least three space separated numbers in the order written by
			// Serialize; fewer throws.
			string[] tempBuffer = fileLine.Split (' ');
			// Current -> Max -> Percentage
			_current = float.Parse (tempBuffer [0]);
			_max = float.Parse (tempBuffer [1]);
			_percentage = float.Parse (tempBuffer [2]);
		}

	}
}
