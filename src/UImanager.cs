/*
 * Holds shared UI state: the money and tutorial views, recycled earning popups, a reward panel
 * with a counting animation, and the failed-flip bar. It also keeps leftRightSideIdleArea and
 * idleTime, which KnifeGridItem reads to place idle knives and stagger their start.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UImanager : MonoBehaviour
{
	

	public Text currnetMoneyTxt;
	
	public float leftRightSideIdleArea;
	
	public float idleTime;
	
	public List<TextMeshPro> earningAnimTexts;
	
	public GameObject tutorial;
	
	public static UImanager instance;
	
	private int earningAnimIndex;
	
	private int tutoCountInSession;

	public GameObject rewardPanel;

	public Button collectButton;

	public Button collectx2Button;

	public Text rewardText;

	private float timer;

	private float lerp;

	private double rewardToGet;

	public Image unsuccessfulFlipImage;

	public Text unsuccessfulFlipText;
	
	/// <summary>
	/// Each launch adds one to tutoCOunt before ShowTutorial runs. The idle area is the absolute x
	/// of the camera's left edge, so a camera at x 0 with size 5 and aspect 0.5 gives 2.5.
	/// </summary>
	private void Start()
	{
		UImanager.instance = this;
		PlayerPrefs.SetInt("tutoCOunt", PlayerPrefs.GetInt("tutoCOunt", 0) + 1);
		this.ShowTutorial();
		this.leftRightSideIdleArea = Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect;
		this.leftRightSideIdleArea = Mathf.Abs(this.leftRightSideIdleArea);
	}

	/// <summary>
	/// Reuses the texts round-robin: with three texts, the fourth call returns to index 0.
	/// </summary>
	public void PlayEarningAnim(string earning, Vector2 pos)
	{
		int index = this.earningAnimIndex % this.earningAnimTexts.Count;
		this.earningAnimTexts[index].transform.parent.position = pos;
		this.earningAnimTexts[index].text = earning;
		this.earningAnimTexts[index].GetComponent<Animation>().Play();
		this.earningAnimIndex++;
	}

	/// <summary>
	/// Shows only in the first two launches and at most five times a session, since the count is
	/// checked before it is raised (0 to 4).
	/// </summary>
	public void ShowTutorial()
	{
		if (PlayerPrefs.GetInt("tutoCOunt", 0) <= 2 && this.tutoCountInSession <= 4) 
		{
			this.tutoCountInSession++;
			this.tutorial.SetActive(true);
		}
	}

	/// <summary>
	/// Collect stays disabled until idlePrizeIncreaser finishes counting; the doubled button is
	/// enabled only when a rewarded ad is available.
	/// </summary>
	public void showRewardPanel(double result)
	{
		this.lerp = 0f;
		this.timer = 2.7f;
		this.rewardToGet = result;
		this.rewardPanel.SetActive(true);
		this.collectButton.interactable = false;
		if (adController.current.isIncentivizedAvailable())
		{
			this.collectx2Button.interactable = true;
		}
		else
		{
			this.collectx2Button.interactable = false;
		}
		base.StartCoroutine("idlePrizeIncreaser");
	}

	/// <summary>
	/// Counts from zero up to rewardToGet over timer seconds. Clamping makes the last value equal
	/// the reward exactly, so the loop can end.
	/// </summary>
	private IEnumerator idlePrizeIncreaser()
	{
		while (true)
		{
			this.lerp += Time.deltaTime;
			double tempScore = this.lerp / this.timer * this.rewardToGet;
			if (tempScore >= this.rewardToGet)
			{
				tempScore = this.rewardToGet;
			}
			this.rewardText.text = KnifeDataManager.instance.getString(tempScore);
			if (tempScore == this.rewardToGet)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		this.collectButton.interactable = true;
		yield break;
	}

	internal void setCollectx2Visible(bool v)
	{
		this.collectx2Button.interactable = true;
	}

	/// <summary>
	/// Pays the reward times multiplier; for example, multiplier 2 on a reward of 150 pays 300.
	/// </summary>
	public void collectPrize(int multiplier)
	{
		GameManager.instance.isLastRewardCollected = true;
		GameManager.instance.collectMoney(this.rewardToGet * multiplier);
		this.rewardPanel.SetActive(false);
	}

	public void updateUnsuccessfulFlipProgressBar(int value,float percentage)
	{
		this.unsuccessfulFlipText.text = string.Empty + value;
		this.unsuccessfulFlipImage.fillAmount = percentage;
	}
}
