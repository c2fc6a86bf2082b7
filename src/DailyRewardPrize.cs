/*
 * A CommonPrize plus Chance, its relative weight in DailyRewardManager's random pick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DailyRewardPrize : CommonPrize
{
	public float Chance;
}
