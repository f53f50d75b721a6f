/*
 * Hands itself, with its linked gridItem, to the ad controller's rewarded upgrade ad.
 */
using UnityEngine;

public class VideoUpgrade : MonoBehaviour
{
	
	public KnifeGridItem gridItem;
	
	public bool isButtonActive;

	private void Start()
	{
		this.isButtonActive = false;
	}

	public void ShowVideo()
	{
		adController.current.ShowIncentivizedAdForUpGrade(this);
	}
	
}
