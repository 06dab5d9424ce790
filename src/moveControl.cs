using UnityEngine;

/// <summary>
/// The on-screen left button; prslftbtn is true while it is pressed.
/// </summary>
public class moveControl : MonoBehaviour
{
	public static bool prslftbtn;
}
