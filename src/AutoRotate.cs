using UnityEngine;

/// <summary>
/// Turns its object about the vertical axis while enabled: the showroom turntables of the car and
/// weapon screens.
/// </summary>
public class AutoRotate : MonoBehaviour
{
	public float speed = 30f;

	void Update()
	{
		transform.Rotate(Vector3.up * speed * Time.deltaTime);
	}
}
