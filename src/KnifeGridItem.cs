/*
 * Drives one knife cell of the shop grid: Init fills labels and colors from a KnifeData record,
 * and the button handlers change the stored knife through GameManager before rereading cost, level
 * and damage. At most one cell's knife is TouchManager.activeKnife, and selecting a cell deselects
 * the previous holder. An auto-flipping knife leaves that slot and moves to an idle spot, where
 * its AutoFlip coroutine starts after a staggered delay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class KnifeGridItem : MonoBehaviour
{
	

	public int id;

	public float mass;

	public bool isUnlocked;

	public Image upgradeImage;

	public Image knifeImage;

	public Image knifeSelectImage;

	public Image autoFlipImage;

	public Text costForUpgradeTxt;

	public Text levelTxt;

	public Text damageTxt;

	public Text autoFlipTxt;

	public Text upgradeLabel;

	public Sprite knifeSprite;

	public Image upgradeSpriteContainer;

	public Sprite upgradeSprite;

	public Sprite unlockSprite;

	public bool isAutoFlip;

	public Color disableColor;

	public Color upgradeColor;

	public Color autoFlipColor;

	public Color knifeUnlockedColor;

	public Color knifeSelectedColor;

	public bool selected;

	public Knife knife;

	public double damage;

	
	/// <summary>
	/// Links the knife back to this cell before calling its Start, so that code already sees
	/// gridItem set.
	/// </summary>
	private void Start()
	{
		this.knifeImage.sprite = this.knife.GetComponent<SpriteRenderer>().sprite;
		this.knifeSprite = this.knifeImage.sprite;
		this.knife.gridItem = this;
		this.knife.Start();
	}

	/// <summary>
	/// A level above zero means the knife is owned. The cell shows live damage, cost and level,
	/// then becomes auto-flipping, selected if it was the last active knife, or plain unlocked. At
	/// level zero it shows the buy price and the level-one damage instead.
	/// </summary>
	public void Init(KnifeData knifeData)
	{
		this.id = knifeData.Id;
		this.upgradeSpriteContainer.sprite = this.upgradeSprite;
		this.isUnlocked = false;
		if (knifeData.Level > 0) 
		{
			this.upgradeLabel.text = "Upgrade";
			this.isUnlocked = true;
			this.damageTxt.text = KnifeDataManager.instance.getString(knifeData.Damage);
			this.damage = knifeData.Damage;
			this.costForUpgradeTxt.text = KnifeDataManager.instance.getString(knifeData.UpgradeValue);
			this.levelTxt.text = string.Empty + knifeData.Level;
			this.isAutoFlip = true;
			if (knifeData.IsAutoFlip == 0) 
			{
				this.isAutoFlip = false;
				this.autoFlipTxt.text = "AUTO FLIP: " + KnifeDataManager.instance.getString(knifeData.AutoFlipValue) ;
			}
			if (this.isAutoFlip) 
			{
				// False reuses the saved idle position instead of picking a new one.
				this.EnableAutoFlip(false);
			}
			else if (GameManager.instance.LastActiveKnifeID == this.id) 
			{
				this.SelectKnife();
			}
			else 
			{
				this.knifeSelectImage.color = this.knifeUnlockedColor;
			}
			this.SetLevelText(knifeData.Level);
		}
		else 
		{
			this.upgradeLabel.text = "Buy";
			this.costForUpgradeTxt.text = KnifeDataManager.instance.getString(knifeData.BuyValue);
			this.upgradeSpriteContainer.sprite = this.unlockSprite;
			this.damageTxt.text = KnifeDataManager.instance.getString(KnifeDataManager.instance.getKnifeDamage(this.id, 1));
			this.damage = KnifeDataManager.instance.getKnifeDamage(this.id, 1);
			this.isAutoFlip = false;
			this.autoFlipTxt.text = "AUTO FLIP:  " + KnifeDataManager.instance.getString(knifeData.AutoFlipValue) ;
			this.SetLevelText(0);
		}
		this.checkForEnabling();
	}

	/// <summary>
	/// The auto-flip button is recolored only for owned knives that are not auto-flipping yet, so
	/// an auto-flipping cell keeps the color set by EnableAutoFlip.
	/// </summary>
	public void checkForEnabling()
	{
		if (GameManager.instance.isMoneyEnoughForUpgradeOrBuy(this.id)) 
		{
			this.EnableUpgrade(true);
		}
		else 
		{
			this.EnableUpgrade(false);
		}
		if (!this.isAutoFlip && this.isUnlocked) 
		{
			if (GameManager.instance.isMoneyEnoughForAutoFlip(this.id)) 
			{
				this.autoFlipImage.color = this.upgradeColor;
			}
			else 
			{
				this.autoFlipImage.color = this.disableColor;
			}
		}
	}

	/// <summary>
	/// After the paid level-up, a level of exactly 1 means this call was the purchase, so the cell
	/// switches to upgrade mode and becomes the selected knife.
	/// </summary>
	public void Upgrade()
	{
		if (GameManager.instance.isMoneyEnoughForUpgradeOrBuy(this.id)) 
		{
			GameManager.instance.upgradeKnifeData(this.id);
			if (GameManager.instance.getKnifeLevel(id) == 1) 
			{
				this.isUnlocked = true;
				this.upgradeLabel.text = "Upgrade";
				this.upgradeSpriteContainer.sprite = this.upgradeSprite;
				this.knifeSelectImage.color = this.knifeUnlockedColor;
				this.SelectKnife();
				GameManager.instance.LastActiveKnifeID = this.id;
                
                // Ids 3, 5 and 7 pass, since (3-1)%2 is 0, while ids 4 and 6 do not.
                if (this.id >2 && (this.id-1) % 2 ==0) 
				{
					RateUs.instance.showRateUs();
				}
			}
			this.costForUpgradeTxt.text = KnifeDataManager.instance.getString(GameManager.instance.getKnifeUpgradeValue(this.id));
			this.SetLevelText(GameManager.instance.getKnifeLevel(id));
			this.damageTxt.text = KnifeDataManager.instance.getString(GameManager.instance.getKnifeDamage(this.id));
			damage = GameManager.instance.getKnifeDamage(this.id);
			GameManager.instance.periodicCheck();
		}
	}

	/// <summary>
	/// Only an owned knife that is not auto-flipping can become the knife driven by touch.
	/// </summary>
	public void SelectKnife()
	{
		if (this.isUnlocked && !this.isAutoFlip) 
		{
			this.knifeSelectImage.color = this.knifeSelectedColor;
			this.selected = true;
			this.MakeThisActiveKnife();
			GameManager.instance.LastActiveKnifeID = this.id;
		}
	}

	public void DeSelectKnife()
	{
		this.selected = false;
		this.knifeSelectImage.color = this.knifeUnlockedColor;
		this.knife.gameObject.SetActive(false);
	}

	/// <summary>
	/// Resetting idleTime first makes this knife's idle animation start after 0.25 seconds, rather
	/// than waiting behind the delays of earlier knives.
	/// </summary>
	public void UnlockAutoFlip()
	{
		if (isUnlocked && !this.isAutoFlip && GameManager.instance.isMoneyEnoughForAutoFlip(this.id)) 
		{
			GameManager.instance.setKnifeDataAsAutoFlip(this.id, true);
			UImanager.instance.idleTime = 0f;
			this.isAutoFlip = true;
			this.EnableAutoFlip(true);
			GameManager.instance.periodicCheck();
		}
	}

	/// <summary>
	/// If touch was driving this knife, TouchManager's slot is cleared so input stops acting on it.
	/// </summary>
	private void EnableAutoFlip(bool isFirstTime)
	{
		this.autoFlipImage.color = (this.knifeSelectImage.color = this.autoFlipColor);
		this.autoFlipTxt.text = "AUTO FLIPPING";
		this.MakeThisIdleKnife(isFirstTime);
		if (TouchManager.instance.activeKnife == this.knife) 
		{
			TouchManager.instance.activeKnife = null;
		}
	}

	private void EnableUpgrade(bool enable)
	{
		if (enable) 
		{
			this.upgradeImage.color = this.upgradeColor;
		}
		else 
		{
			this.upgradeImage.color = this.disableColor;
		}
	}

	private void SetLevelText(int _level)
	{
		this.levelTxt.text = "Lvl " + _level.ToString();
	}

	/// <summary>
	/// The previous knife is deselected and hidden first, then this one stops AutoFlip, is shown
	/// and is reset to its default position.
	/// </summary>
	private void MakeThisActiveKnife()
	{
		if (TouchManager.instance.activeKnife != null) 
		{
			TouchManager.instance.activeKnife.gridItem.DeSelectKnife();
		}
		TouchManager.instance.activeKnife = this.knife;
		this.knife.isActiveKnife = true;
		this.knife.StopCoroutine("AutoFlip");
		this.knife.gameObject.SetActive(true);
		this.knife.SetDefaultPositions();
	}

	/// <summary>
	/// On the first call, Range(0, 2) gives 0 or 1 and 0 becomes -1. With leftRightSideIdleArea 3,
	/// x then lies between 0.75 and 2.5 on either side, and it is saved for later loads. Each call
	/// adds 0.25 s to idleTime, so knives set up together start 0.25 s apart.
	/// </summary>
	private void MakeThisIdleKnife(bool isFirstTime)
	{
		float xPosition = 1f;
		if (isFirstTime) 
		{
			int side = UnityEngine.Random.Range(0, 2);
			if (side == 0) 
			{
				side = -1;
			}
			xPosition = UnityEngine.Random.Range(0.75f, UImanager.instance.leftRightSideIdleArea - 0.5f);
			xPosition *= side;
			GameManager.instance.setKnifeXPosition(this.id, xPosition);
		}
		else 
		{
			xPosition = GameManager.instance.getKnifeIdleXPosition(this.id);
		}
		this.knife.transform.position = new Vector2(xPosition, -0.67f);
		this.knife.knifeStartPos = this.knife.transform.position;
		UImanager.instance.idleTime += 0.25f;
		base.Invoke("StartIdleAnim", UImanager.instance.idleTime);
	}

	/// <summary>
	/// Runs through Invoke after that delay; it zeroes the rotation and clears isActiveKnife before
	/// starting AutoFlip.
	/// </summary>
	private void StartIdleAnim()
	{
		this.knife.transform.eulerAngles = Vector2.zero;
		this.knife.gameObject.SetActive(true);
		this.knife.isActiveKnife = false;
		this.knife.StartCoroutine("AutoFlip");
	}

	/// <summary>
	/// Works like Upgrade but skips the money check, unlock handling and periodicCheck.
	/// </summary>
	public void FreeUpgrade() 
	{
		Debug.Log("FREE UPGRADE " + id);
		GameManager.instance.upgradeKnifeDataForFree(this.id);
		this.costForUpgradeTxt.text = KnifeDataManager.instance.getString(GameManager.instance.getKnifeUpgradeValue(this.id));
		this.SetLevelText(GameManager.instance.getKnifeLevel(id));
		this.damageTxt.text = KnifeDataManager.instance.getString(GameManager.instance.getKnifeDamage(this.id));
		damage = GameManager.instance.getKnifeDamage(this.id);
	}
}
