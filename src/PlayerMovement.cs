using UnityEngine;

/// <summary>
/// The on-screen controls set these flags; while one is set it moves or turns the "Player" board.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
	public bool Forward;
	public bool Reverse;
	public bool LeftRotate;
	public bool RightRotate;
	public float speed = 10f;
	public float turnSpeed = 90f;

	void Update ()
	{
		Transform board = GameObject.FindGameObjectWithTag("Player").transform;
		if(Forward){
			board.Translate(Vector3.forward * speed * Time.deltaTime);
		}
		if(Reverse){
			board.Translate(Vector3.forward * -speed * Time.deltaTime);
		}
		if(LeftRotate){
			board.Rotate(0f, -turnSpeed * Time.deltaTime, 0f);
		}
		if(RightRotate){
			board.Rotate(0f, turnSpeed * Time.deltaTime, 0f);
		}
	}
}
