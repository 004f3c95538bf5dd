using UnityEngine;

public class UIRotation : MonoBehaviour {
	private RectTransform rect;

	// Use this for initialization
	void Start () {
		rect = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		// Scaling by deltaTime gives 30 degrees per second, e.g. 0.5 per frame at 60 fps.
		rect.rotation *= Quaternion.Euler(0, 0, 30 * Time.deltaTime);
	}
}
