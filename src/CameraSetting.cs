using UnityEngine;

public class CameraSetting : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		Debug.Log("aspect: " + Camera.main.aspect);
		// Aspect is width over height, so 0.75 and above means 3:4 or wider.
		if (Camera.main.aspect >= 0.75f)
		{
			Camera.main.orthographicSize = 5;
			Camera.main.transform.position = new Vector3(0, 0.8f, -10);
			Debug.Log("3:4");
		}
		else if (Camera.main.aspect >= 0.66f)
		{
			Debug.Log("2:3");
		}
		else
		{
			Camera.main.orthographicSize = 6f;
			Camera.main.transform.position = new Vector3(0, 1, -10);
			Debug.Log("9:16");
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
