/*
 * Hero whose Init only forwards to the base Hero initialization.
 */
using UnityEngine;

public class Bard : Hero {
	private int test;
	public override void Init(int level, Stats additionalStats) {
		base.Init(level, additionalStats);
	}

}
