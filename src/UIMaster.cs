/*
 * Shows the static high score each frame, loads scene 1 on Play, and swaps the play button for the
 * credits.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMaster : MonoBehaviour {

	public static int highScore;
	public GameObject playBtn, credits;
	public Text highScoreUI;

	// Update is called once per frame
	void Update () {
		highScoreUI.text = highScore + "";
	}

	public void PlayClick () {
		Application.LoadLevel(1);
	}
	public void CreditsClick () {
		playBtn.SetActive(!playBtn.activeSelf);
		credits.SetActive(!credits.activeSelf);
	}
}
