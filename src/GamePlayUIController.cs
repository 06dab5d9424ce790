using UnityEngine;

/// <summary>
/// Holds the on-screen controls.
/// </summary>
public class GamePlayUIController : MonoBehaviour
{
	public GameObject Controls;

	public void HideControls ()
	{
		Controls.SetActive(false);
	}
}
