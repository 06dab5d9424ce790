using UnityEngine;

/// <summary>
/// Steers its car toward target while enabled, turning it about the vertical axis.
/// </summary>
public class OpponentControl : MonoBehaviour
{
	public Transform target;

	void Update ()
	{
		Vector3 toTarget = target.position - transform.position;
		transform.rotation = Quaternion.LookRotation(new Vector3(toTarget.x, 0f, toTarget.z));
	}
}
