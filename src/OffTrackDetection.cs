/*
 * Casts four downward rays of 2.5 units from downOffSet points and latches one through four when a
 * ray hits GPlane. The flags only clear when moveControl.prslftbtn is set. The static five is
 * shared across instances: Start sets it, and the first frame with all four flags true clears it.
 */
using UnityEngine;

public class OffTrackDetection : MonoBehaviour {
	private Vector3 down;
	private RaycastHit[] hit = new RaycastHit[4];
	/// <summary>
	/// Needs at least four entries, because Update indexes 0 to 3.
	/// </summary>
	public Vector3[] downOffSet;
	public bool one;
	public bool two;
	public bool three;
	public bool four;
	public static bool five = false;
	void Start () {
		five = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Once five is cleared, this no longer changes anything until Start runs again.
		if(one && two && three && four && five)
		{
			five = false;	
		}
		if(moveControl.prslftbtn)
		{
			 one = two = three = four = false;
		}
		down = transform.TransformDirection (Vector3.down);
		Debug.DrawRay (transform.position + downOffSet [0], down, Color.red);
		if (Physics.Raycast (transform.position + downOffSet [0], down, out hit [0], 2.5f)) {
			if (hit [0].collider.tag == "GPlane") {
				one = true;			
			}	
		} else {
		}
		Debug.DrawRay (transform.position + downOffSet [1], down, Color.red);
		if (Physics.Raycast (transform.position + downOffSet [1], down, out hit [1], 2.5f)) {
			if (hit [1].collider.tag == "GPlane") {
				two = true;			
			}	
		} else {
		}
		Debug.DrawRay (transform.position + downOffSet [2], down, Color.red);
		if (Physics.Raycast (transform.position + downOffSet [2], down, out hit [2], 2.5f)) {
			if (hit [2].collider.tag == "GPlane") {
				three = true;			
			}	
		} else {
		}
		Debug.DrawRay (transform.position + downOffSet [3], down, Color.red);
		if (Physics.Raycast (transform.position + downOffSet [3], down, out hit [3], 2.5f)) {
			if (hit [3].collider.tag == "GPlane") {
				four = true;
			}	
		} else {
		}
	}
}
