using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds the money and the knives' progress, fills the shop rows, pays earnings, counts misses,
/// shows interstitials between throws and the video-upgrade button, and gives the idle reward for
/// time away.
/// </summary>
public class GameManager : MonoBehaviour
{
	// Misses in a row that bring the tutorial back.
	private const int unsuccessfulFlipLimit = 5;

	// Seconds after a watched ad before a video-upgrade button shows again.
	private const double videoUpgradeDelay = 30;

	public static GameManager instance;

	public List<KnifeGridItem> knifeGridItems;

	public List<VideoUpgrade> videoUpgrades;

	[HideInInspector]
	public bool isLastRewardCollected = true;

	[HideInInspector]
	public bool isComingFromVideoWatching;

	private double money;

	private int unsuccessfulFlipCount;

	public int LastActiveKnifeID
	{
		get
		{
			return PlayerPrefs.GetInt("LastActiveKnifeID", 0);
		}
		set
		{
			PlayerPrefs.SetInt("LastActiveKnifeID", value);
		}
	}

	private void Awake()
	{
		instance = this;
		this.money = double.Parse(PlayerPrefs.GetString("money", "0"), CultureInfo.InvariantCulture);
	}

	// Runs after UImanager.Start, which sets UImanager.instance.
	private void Start()
	{
		this.collectMoney(0);
		for (int i = 0; i < this.knifeGridItems.Count; i++)
		{
			this.knifeGridItems[i].Init(KnifeDataManager.instance.getKnifeData(i));
		}
		this.checkIdleReward();
		base.InvokeRepeating("periodicCheck", 1f, 1f);
	}

	public bool isMoneyEnoughForUpgradeOrBuy(int id)
	{
		return this.money >= this.getUpgradeOrBuyValue(id);
	}

	private double getUpgradeOrBuyValue(int id)
	{
		KnifeData knifeData = KnifeDataManager.instance.getKnifeData(id);
		return knifeData.Level == 0 ? knifeData.BuyValue : knifeData.UpgradeValue;
	}

	public void upgradeKnifeData(int id)
	{
		this.collectMoney(-this.getUpgradeOrBuyValue(id));
		this.upgradeKnifeDataForFree(id);
	}

	public void upgradeKnifeDataForFree(int id)
	{
		KnifeData knifeData = KnifeDataManager.instance.getKnifeData(id);
		knifeData.Level++;
		KnifeDataManager.instance.saveKnifeData(knifeData);
	}

	public int getKnifeLevel(int id)
	{
		return KnifeDataManager.instance.getKnifeData(id).Level;
	}

	public double getKnifeUpgradeValue(int id)
	{
		return KnifeDataManager.instance.getKnifeData(id).UpgradeValue;
	}

	public double getKnifeDamage(int id)
	{
		return KnifeDataManager.instance.getKnifeData(id).Damage;
	}

	public bool isMoneyEnoughForAutoFlip(int id)
	{
		return this.money >= KnifeDataManager.instance.getKnifeData(id).AutoFlipValue;
	}

	public void setKnifeDataAsAutoFlip(int id, bool isAutoFlip)
	{
		KnifeData knifeData = KnifeDataManager.instance.getKnifeData(id);
		if (isAutoFlip)
		{
			this.collectMoney(-knifeData.AutoFlipValue);
		}
		knifeData.IsAutoFlip = isAutoFlip ? 1 : 0;
		KnifeDataManager.instance.saveKnifeData(knifeData);
	}

	public void setKnifeXPosition(int id, float x)
	{
		KnifeData knifeData = KnifeDataManager.instance.getKnifeData(id);
		knifeData.IdleXPosition = x;
		KnifeDataManager.instance.saveKnifeData(knifeData);
	}

	public float getKnifeIdleXPosition(int id)
	{
		return KnifeDataManager.instance.getKnifeData(id).IdleXPosition;
	}

	public void collectMoney(double amount)
	{
		this.money += amount;
		PlayerPrefs.SetString("money", this.money.ToString("R", CultureInfo.InvariantCulture));
		UImanager.instance.currnetMoneyTxt.text = KnifeDataManager.instance.getString(this.money);
	}

	/// <summary>
	/// Runs once a second and after each purchase: refreshes the rows' buttons and, while no
	/// video-upgrade button shows, shows one for an owned knife when a rewarded video is ready and
	/// no ad was watched in the last videoUpgradeDelay seconds.
	/// </summary>
	public void periodicCheck()
	{
		foreach (KnifeGridItem knifeGridItem in this.knifeGridItems)
		{
			knifeGridItem.checkForEnabling();
		}
		adController ads = adController.current;
		if (this.videoUpgrades.Exists(v => v.isButtonActive) || !ads.isIncentivizedAvailable())
		{
			return;
		}
		if (ads.lastAdWatchDateTime != DateTime.MaxValue && (DateTime.Now - ads.lastAdWatchDateTime).TotalSeconds < videoUpgradeDelay)
		{
			return;
		}
		VideoUpgrade videoUpgrade = this.videoUpgrades.Find(v => v.gridItem.isUnlocked);
		if (videoUpgrade != null)
		{
			videoUpgrade.gameObject.SetActive(true);
			videoUpgrade.isButtonActive = true;
		}
	}

	/// <summary>
	/// An upright landing earns the row's damage, doubled while a booster runs. Only the swiped
	/// knife counts misses and is followed by an interstitial when the delay allows.
	/// </summary>
	public void onKnifeLanded(Knife knife, bool isUpright)
	{
		if (isUpright)
		{
			double earning = knife.gridItem.damage * (BoosterManager.instance.remainingTimeForBooster > 0 ? 2 : 1);
			this.collectMoney(earning);
			UImanager.instance.PlayEarningAnim("+" + KnifeDataManager.instance.getString(earning), knife.transform.position);
		}
		if (!knife.isActiveKnife)
		{
			return;
		}
		this.unsuccessfulFlipCount = isUpright ? 0 : this.unsuccessfulFlipCount + 1;
		if (this.unsuccessfulFlipCount >= unsuccessfulFlipLimit)
		{
			UImanager.instance.ShowTutorial();
			this.unsuccessfulFlipCount = 0;
		}
		UImanager.instance.updateUnsuccessfulFlipProgressBar(this.unsuccessfulFlipCount, (float)this.unsuccessfulFlipCount / unsuccessfulFlipLimit);
		if (adController.current.showAds && adController.current.timeCheck)
		{
			adController.current.showAd(false);
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			this.saveTime();
		}
		else
		{
			this.checkIdleReward();
		}
	}

	private void OnApplicationQuit()
	{
		this.saveTime();
	}

	private void saveTime()
	{
		PlayerPrefs.SetString("lastTime", DateTime.Now.ToBinary().ToString(CultureInfo.InvariantCulture));
	}

	// The whole seconds away times what the auto-flipping knives earn a second. Nothing is given
	// on return from an ad, or while the last reward is not collected.
	private void checkIdleReward()
	{
		if (this.isComingFromVideoWatching)
		{
			this.isComingFromVideoWatching = false;
			return;
		}
		string lastTime = PlayerPrefs.GetString("lastTime", string.Empty);
		if (lastTime == string.Empty || !this.isLastRewardCollected)
		{
			return;
		}
		int secondsAway = (int)(DateTime.Now - DateTime.FromBinary(long.Parse(lastTime, CultureInfo.InvariantCulture))).TotalSeconds;
		double reward = 0;
		foreach (KnifeGridItem knifeGridItem in this.knifeGridItems)
		{
			if (knifeGridItem.isAutoFlip)
			{
				reward += knifeGridItem.damage / Knife.AutoFlipInterval * secondsAway;
			}
		}
		if (reward > 0)
		{
			this.isLastRewardCollected = false;
			UImanager.instance.showRewardPanel(reward);
		}
	}
}
