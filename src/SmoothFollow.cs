using UnityEngine;

/// <summary>
/// Eases its camera toward a point behind and above its target.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 6f;
	public float height = 3f;
	public float damping = 3f;

	void LateUpdate ()
	{
		Vector3 wanted = target.position - target.forward * distance + Vector3.up * height;
		transform.position = transform.position + (wanted - transform.position) * System.Math.Min(1f, damping * Time.deltaTime);
	}

	public void SetTarget (Transform newTarget)
	{
		target = newTarget;
	}
}
