/*
 * On a collision with a Ground-tagged collider, plays the wings' FanClose animation, restores
 * gravity, frees all rigidbody constraints and clears FlyOpponent's fly and flg1 flags, ending its
 * vertical drift.
 */
using UnityEngine;

public class FanClose : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    void OnCollisionEnter(Collision col)
    {
        if (col.collider.tag == "Ground")
        {
            gameObject.transform.FindChild("Wings").gameObject.GetComponent<Animator>().Play("FanClose");
            gameObject.GetComponent<Rigidbody>().useGravity = true;
            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            GetComponent<FlyOpponent>().flg1 = false;
            GetComponent<FlyOpponent>().fly = false;
        }
    }
}
