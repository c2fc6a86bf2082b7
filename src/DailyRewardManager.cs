/*
 * Singleton holding the weighted list of daily prizes. At Start, prizes for a player or theme
 * already owned turn into 100 coins. GetCurrentDayPrize picks a prize at random, weighted by
 * Chance. IsRewardGivenForCurrentDay compares today's day of year with the one stored in
 * PlayerData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyRewardManager : Singleton<DailyRewardManager> {

	public const int DailyRewardsActivateGames = 3;

	/// <summary>
	/// The setter ignores the assigned value and always stores today's day of year.
	/// </summary>
	public bool IsRewardGivenForCurrentDay
	{
		get 
		{ 
			return DateTime.Now.DayOfYear == PlayerData.DailyRewardDay;
		}
		set {
			PlayerData.DailyRewardDay = DateTime.Now.DayOfYear;
		}
	}

	[SerializeField]
	public List<DailyRewardPrize> Prizes = new List<DailyRewardPrize>();
	
	// Use this for initialization
	void Start () {
		CheckForAlreadyPurchasedPrizes();
	}

	/// <summary>
	/// Weighted pick: with chances 1 and 3 the sum is 4. A roll of 2.5 exceeds 1, drops to 1.5, and
	/// then falls within 3, so the second prize is returned.
	/// </summary>
	public DailyRewardPrize GetCurrentDayPrize()
	{
		float sum = Prizes.Sum(p => p.Chance);
		float randValue = UnityEngine.Random.value * sum;

		foreach (var prize in Prizes) {
			if (randValue <= prize.Chance) {
				return prize;
			}
			randValue -= prize.Chance;
		}

		// Reached only when rounding leaves the roll above the last weight. Prizes must not be
		// empty here.
		return Prizes[UnityEngine.Random.Range(0, Prizes.Count)];
	}

	void CheckForAlreadyPurchasedPrizes()
	{
		foreach (var p in Prizes) {
			if (p.PlayerPrize != null)
			{
				if (PlayerData.IsPlayerPurchased(p.PlayerPrize.PlayerId)) {
					p.PlayerPrize = null;
					p.CoinsCount = 100;
				}
			}
			else if (p.ThemePrize != null) {
				if (PlayerData.IsThemePurchased(p.ThemePrize.ThemeId)) {
					p.ThemePrize = null;
					p.CoinsCount = 100;
				}
			} 
		}
	}
}
