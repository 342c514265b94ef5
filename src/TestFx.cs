/*
 * Spawns the next prefab from fxPrefabs at the origin on each left click, cycling through the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestFx : MonoBehaviour {

	public List<GameObject> fxPrefabs;
	private int index = 0;

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			GameObject.Instantiate(fxPrefabs[index], new Vector3(0,0,0), Quaternion.identity);
   			index = index + 1 == fxPrefabs.Count ? 0: index + 1;
		}
	}
}
