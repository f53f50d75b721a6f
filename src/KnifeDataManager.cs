using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Computes each knife's values from its id and level, loads and saves its KnifeData in
/// PlayerPrefs, and writes amounts as the player reads them.
/// </summary>
public class KnifeDataManager : MonoBehaviour
{
	// Each knife's values are idFactor times the one before; damage rises with the level, the
	// upgrade cost by levelFactor a level.
	private const double baseDamage = 1;

	private const double baseUpgradeValue = 10;

	private const double baseBuyValue = 20;

	private const double baseAutoFlipValue = 100;

	private const double idFactor = 8;

	private const double levelFactor = 1.25;

	private static readonly string[] units = { "", "K", "M", "B", "T" };

	public static KnifeDataManager instance;

	private void Awake()
	{
		instance = this;
	}

	public double getKnifeDamage(int id, int level)
	{
		return baseDamage * Math.Pow(idFactor, id) * level;
	}

	public KnifeData getKnifeData(int id)
	{
		KnifeData knifeData = new KnifeData();
		knifeData.Id = id;
		// At first launch only knife 0 is owned.
		knifeData.Level = PlayerPrefs.GetInt("knifeLevel" + id, id == 0 ? 1 : 0);
		knifeData.IsAutoFlip = PlayerPrefs.GetInt("knifeAutoFlip" + id, 0);
		knifeData.IdleXPosition = PlayerPrefs.GetFloat("knifeIdleX" + id, 0f);
		knifeData.Damage = this.getKnifeDamage(id, knifeData.Level);
		knifeData.UpgradeValue = Math.Ceiling(baseUpgradeValue * Math.Pow(idFactor, id) * Math.Pow(levelFactor, knifeData.Level));
		knifeData.BuyValue = baseBuyValue * Math.Pow(idFactor, id);
		knifeData.AutoFlipValue = baseAutoFlipValue * Math.Pow(idFactor, id);
		return knifeData;
	}

	public void saveKnifeData(KnifeData knifeData)
	{
		PlayerPrefs.SetInt("knifeLevel" + knifeData.Id, knifeData.Level);
		PlayerPrefs.SetInt("knifeAutoFlip" + knifeData.Id, knifeData.IsAutoFlip);
		PlayerPrefs.SetFloat("knifeIdleX" + knifeData.Id, knifeData.IdleXPosition);
	}

	/// <summary>
	/// A whole number below 1000; from 1000 up, at most two decimals (cut, not rounded) with K, M,
	/// B or T. For example, 1500 gives "1.5K" and 2250000 gives "2.25M".
	/// </summary>
	public string getString(double amount)
	{
		int unit = 0;
		while (unit < units.Length - 1 && amount >= Math.Pow(1000, unit + 1))
		{
			unit++;
		}
		double shown = unit == 0 ? Math.Floor(amount) : Math.Floor(amount * 100 / Math.Pow(1000, unit)) / 100;
		return shown.ToString("0.##", CultureInfo.InvariantCulture) + units[unit];
	}
}
