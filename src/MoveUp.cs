using UnityEngine;

public class MoveUp : MonoBehaviour
{

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rises 4 local units per frame, so its speed follows the frame rate.
		transform.Translate(0f,4f, 0f);
	}
}
