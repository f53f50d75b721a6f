/*
 * Shows a rating prompt and stores the player's answer in PlayerPrefs under isRate. Awake
 * publishes the component as a static instance so other code can call showRateUs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUs : MonoBehaviour
{
	

	public GameObject RateUsPanel;

	public GameObject androidPopUp;

	public GameObject iosPopUp;

	public Text androidTitle;

	public Text androidBody;

	public Text androidYes;

	public Text androidNo;

	public Text androidLater;

	public Text iosTitle;

	public Text iosBody;

	public Text iosYes;

	public Text iosNo;

	public Text iosLater;

	private string androidUrl = "https://play.google.com/store/apps/details?id=com.example.flipper";

	private string iosUrl = "https://itunes.apple.com/app/idYOUR_APP_ID";


	private int openCount;

	private bool isCalledInThisSession;

	public static RateUs instance;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Shows only if the prompt has not appeared this session and isRate is still 0; the texts are
	/// set before the panel opens.
	/// </summary>
	public void showRateUs()
	{
		if (!isCalledInThisSession && PlayerPrefs.GetInt("isRate", 0) == 0) 
		{
			androidTitle.text = "Like this game?";
			androidBody.text = "Please rate us to support future updates!";
			androidLater.text = "LATER";
			androidNo.text = "NO";
			androidYes.text = "YES";
			androidPopUp.SetActive(true);
			RateUsPanel.SetActive(true);
			isCalledInThisSession = true;
		}
	}

	/// <summary>
	/// Hides every popup. Result 1 sets isRate and opens the store link, -1 only sets isRate, and 0
	/// just closes, so the prompt can appear in a later session.
	/// </summary>
	public void OnRatePopUpClose(int result)
	{
		RateUsPanel.SetActive(false);
		androidPopUp.SetActive(false);
		iosPopUp.SetActive(false);
		switch (result) 
		{
		case 1:
			PlayerPrefs.SetInt("isRate", 1);
			if (!string.IsNullOrEmpty(this.androidUrl)) 
			{
				Application.OpenURL(androidUrl);
			}
			break;
		case 0:
			break;
		case -1:
			PlayerPrefs.SetInt("isRate", 1);
			break;
		}
	}


}
