using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the win or the fail panel at the end of the level.
/// </summary>
public class GamePlayController : MonoBehaviour
{
	public GameObject WinPanel;
	public GameObject FailPanel;
	public Text FailText;

	public void Failed (string message)
	{
		FailText.text = message;
		FailPanel.SetActive(true);
	}

	public void Win ()
	{
		WinPanel.SetActive(true);
	}
}
