using UnityEngine;

/// <summary>
/// Drives its car forward at speed while enabled.
/// </summary>
public class Car_Controller : MonoBehaviour
{
	public float speed;

	void Update ()
	{
		transform.Translate(Vector3.forward * speed * Time.deltaTime);
	}
}
