/*
 * Spawns enemies onto each ring. GenerateEnemiesForRing first mirrors the previous ring's internal
 * two-sided saws onto this ring's external radius. It then takes a scheme for each radius: the
 * default random scheme, or the level's scheme for this ring index. CheckEnemyTypeAndCountInScheme
 * turns a Random type and a -1 count into concrete values from the level settings.
 * GenerateEnemiesForRadius then instantiates prefabs and hands them to the Ring to position and
 * attach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemiesManager : MonoBehaviour {

	[SerializeField]
	private GameObject CircleEnemyPrefab;
	[SerializeField]
	private GameObject OneSidedSawEnemyPrefab;
	[SerializeField]
	private GameObject TwoSidedSawEnemyPrefab;

	protected LevelSettings LevelSettings
	{
		get
		{
			return GameManager.LevelSettings;
		}
	}

	/// <summary>
	/// Template where Random means "choose a type from the level settings" and -1 means "use that
	/// type's count for this ring".
	/// </summary>
	private EnemiesRadiusScheme RandomEnemiesScheme = new EnemiesRadiusScheme{EnemyType = EnemyType.Random, CountOnRadius = -1};

	public void GenerateEnemiesForRing(Ring ring)
	{
		// Rings with a negative index get nothing, not even mirrored saws.
		if (ring.IndexFromStart < 0)
			return;

		// Runs before the schemes are resolved, so the mirrored saws are already on the ring when
		// other enemies look for free positions.
		GenerateExternalTwoSidedSaws (ring);

		//## customized generation
		var externalScheme = RandomEnemiesScheme.MakeCopy ();
		var internalScheme = RandomEnemiesScheme.MakeCopy ();

		// If several schemes share a RingIndex, only the first is used.
		if (LevelSettings.EnemySchemesEnabled && LevelSettings.EnemySchemes.Any(es => es.RingIndex == ring.IndexFromStart))
		{
			var scheme = LevelSettings.EnemySchemes.First(es => es.RingIndex == ring.IndexFromStart);

			externalScheme = scheme.ExternalRadius.MakeCopy();
			internalScheme = scheme.InternalRadius.MakeCopy();
		}

		EnemyIntervalSettings externalIntervalSettings = null;
		EnemyIntervalSettings internalIntervalSettings = null;

		externalScheme = CheckEnemyTypeAndCountInScheme (ring, externalScheme, RingRadiusType.External, out externalIntervalSettings);
		internalScheme = CheckEnemyTypeAndCountInScheme (ring, internalScheme, RingRadiusType.Internal, out internalIntervalSettings);
		//## end of customized generation

		if (IsEnemyTypeStatic (externalScheme.EnemyType) && IsEnemyTypeStatic (internalScheme.EnemyType)) {
			int maximumRadiusCount = Math.Max (externalScheme.CountOnRadius, internalScheme.CountOnRadius);
			
			for (int i = 0; i < maximumRadiusCount; ++i) {
				if (externalScheme.CountOnRadius > i) {
					GenerateEnemiesForRadius(ring, RingRadiusType.External, externalScheme.EnemyType, 1, externalIntervalSettings);
				}
				
				if (internalScheme.CountOnRadius > i) {
					GenerateEnemiesForRadius(ring, RingRadiusType.Internal, internalScheme.EnemyType, 1, internalIntervalSettings);
				}
			}
		} else {
			//not static. randomly choose which radius will be spawned first
			if (UnityEngine.Random.value < 0.5f) {
				GenerateEnemiesForRadius (ring, RingRadiusType.External, externalScheme.EnemyType, externalScheme.CountOnRadius, externalIntervalSettings);
				GenerateEnemiesForRadius (ring, RingRadiusType.Internal, internalScheme.EnemyType, internalScheme.CountOnRadius, internalIntervalSettings);
			} else {
				GenerateEnemiesForRadius (ring, RingRadiusType.Internal, internalScheme.EnemyType, internalScheme.CountOnRadius, internalIntervalSettings);
				GenerateEnemiesForRadius (ring, RingRadiusType.External, externalScheme.EnemyType, externalScheme.CountOnRadius, externalIntervalSettings);
			}
		}
	}

	/// <summary>
	/// For each two-sided saw on the previous ring's internal radius, creates an external partner
	/// here. The partner uses the previous ring's interval settings (index - 1) and the internal
	/// saw's SafeZone, and is linked back through ChildSawSide. The first ring has no previous ring
	/// and skips this.
	/// </summary>
	private void GenerateExternalTwoSidedSaws(Ring ring)
	{
		if (ring.PreviousRing == null)
			return;

		var prevRingTwoSidedEnemies = ring.PreviousRing.GetRingObjects<TwoSidedSawEnemy>(RingRadiusType.Internal);
		var twoSidedIntervals = this.LevelSettings.TwoSidedSawPendulumSettings.GetEnemyIntervalSettingsForRing(ring.IndexFromStart - 1);

		foreach (var internalSaw in prevRingTwoSidedEnemies) {
			var newObj = UnityEngine.Object.Instantiate (TwoSidedSawEnemyPrefab);
			var externalSaw = newObj.GetComponent<TwoSidedSawEnemy> ();

			externalSaw.InitTwoSidedSawEnemy (twoSidedIntervals, internalSaw, internalSaw.SafeZone);
			externalSaw.SetRingRadius	(RingRadiusType.External);

			ring.AttachToRing (externalSaw, false);

			internalSaw.ChildSawSide = externalSaw;
		}
	}

	/// <summary>
	/// Returns the scheme with a concrete type and count, and outputs that type's interval settings
	/// for this ring. A None type returns unchanged with null settings. An explicit type whose
	/// count is -1 needs interval settings for this ring, because its CountOnRadius.Value is read.
	/// </summary>
	EnemiesRadiusScheme CheckEnemyTypeAndCountInScheme(Ring ring, EnemiesRadiusScheme scheme, RingRadiusType radiusType, out EnemyIntervalSettings intervalSettings)
	{
		//## check for random scheme expanding
		if (scheme.EnemyType == EnemyType.None) {
			intervalSettings = null;
			return scheme;
		}

		if (scheme.EnemyType == EnemyType.Random)
		{
			// Candidates start as every type in the level. Types are removed for the radius, and
			// then for being disabled, sitting in a disable interval, or having no settings for
			// this ring.
			List<EnemyType> randomAssets = new List<EnemyType>(LevelSettings.AllEnemyTypes);

			//no internal radius for simple balls
			if (radiusType == RingRadiusType.Internal) {
				randomAssets.Remove(EnemyType.BallNormal);
			} else {
				// Two-sided saws start on the internal radius, where the next ring mirrors them.
				randomAssets.Remove(EnemyType.TwoSidedSawPendulum);
			}

			//remove disabled enemy types and enemy types which doesn't have interval settings for this ring
			foreach (var enemyType in LevelSettings.AllEnemyTypes) {
				EnemySettings enemySettings = LevelSettings.GetSettingsForEnemyType(enemyType);

				if (enemySettings.Enabled == false 
				        || (enemySettings.EnableDisableIntervals && enemySettings.DisableIntervals.Any(i => i.InRange(ring.IndexFromStart)))
				    || enemySettings.GetEnemyIntervalSettingsForRing(ring.IndexFromStart) == null)
				{
					randomAssets.Remove(enemyType);
					continue;
				}
			}
			

			// When no candidate survives, the radius is left empty.
			if (randomAssets.Count == 0) {
				scheme.EnemyType = EnemyType.None;
				intervalSettings = null;
				return scheme;
			}
		
			// For example, Random.value 0.37 gives 37. With 3 candidates, 37 % 3 = 1 selects the
			// second.
			scheme.EnemyType = randomAssets[(int)(UnityEngine.Random.value * 100f) % randomAssets.Count()];
		}

		//## select interval settings
		intervalSettings = LevelSettings.GetSettingsForEnemyType (scheme.EnemyType).GetEnemyIntervalSettingsForRing(ring.IndexFromStart);

		//## check count on radius
		if (scheme.CountOnRadius == -1)
			scheme.CountOnRadius = intervalSettings.CountOnRadius.Value;

		return scheme;
	}

	/// <summary>
	/// A None type spawns nothing. The internal radius is skipped entirely when
	/// PreviousRingHasTwoSidedEnemies is true, whatever the count.
	/// </summary>
	void GenerateEnemiesForRadius(Ring ring, RingRadiusType radiusType, EnemyType exactEnemyType, int enemyCount, EnemyIntervalSettings intervalSettings)
	{
		if (exactEnemyType == EnemyType.None)
			return;

		//## if two-sided enemies on prev ring don't allow any internal radius enemies spawn
		if (radiusType == RingRadiusType.Internal && PreviousRingHasTwoSidedEnemies(ring))
			return;

		//## do the generation
		for (int i = 0; i < enemyCount; ++i) 
		{
			// Types not listed, such as an unresolved Random, create nothing.
			switch(exactEnemyType)
			{
			case EnemyType.OneSidedSawStatic:
				GenerateOneSidedSawEnemyStatic(ring, radiusType, intervalSettings);
				break;
			case EnemyType.OneSidedSawPendulum:
				GenerateOneSidedSawEnemyPendulum(ring, radiusType, intervalSettings);
				break;
			case EnemyType.BallNormal:
				GenerateBallEnemyNormal(ring, radiusType, intervalSettings);
				break;
			case EnemyType.TwoSidedSawPendulum:
				GenerateTwoSidedSawEnemyPendulum(ring, radiusType, intervalSettings);
				break;
			default:
				break;
			}
		}
		
	}

	/// <summary>
	/// True when the previous ring's internal radius holds any CircleEnemy or TwoSidedSawEnemy.
	/// Always false for a ring with no previous ring.
	/// </summary>
	private bool PreviousRingHasTwoSidedEnemies(Ring ring)
	{
		if (ring.PreviousRing == null) {
			return false;
		}

		return (ring.PreviousRing.GetRingObjects<CircleEnemy>(RingRadiusType.Internal).Count() > 0) ||
			(ring.PreviousRing.GetRingObjects<TwoSidedSawEnemy>(RingRadiusType.Internal).Count() > 0);
	}

	/// <summary>
	/// Only OneSidedSawStatic takes the interleaved placement path.
	/// </summary>
	private bool IsEnemyTypeStatic(EnemyType enemyType)
	{
		return enemyType == EnemyType.OneSidedSawStatic;
	}

	#region Enemies generation

	/// <summary>
	/// Positioned by SetFreePositionForNonStatic, then attached to the ring.
	/// </summary>
	private void GenerateBallEnemyNormal(Ring ring, RingRadiusType radiusType, EnemyIntervalSettings intervalSettings)
	{
		var newObj = UnityEngine.Object.Instantiate (CircleEnemyPrefab);
		var circleEnemy = newObj.GetComponent<CircleEnemy>();

		circleEnemy.InitBallEnemy (intervalSettings, RingMovingType.Normal, 0);
		circleEnemy.SetRingRadius (radiusType);

		ring.SetFreePositionForNonStatic(circleEnemy);
		ring.AttachToRing (circleEnemy, false);
	}

	/// <summary>
	/// Uses the interval's SafeZone. If the ring has no free static position, the object is
	/// destroyed, so fewer saws than requested can appear.
	/// </summary>
	private void GenerateOneSidedSawEnemyStatic(Ring ring, RingRadiusType radiusType, EnemyIntervalSettings intervalSettings)
	{
		var newObj = UnityEngine.Object.Instantiate (OneSidedSawEnemyPrefab);
		var oneSidedSawEnemy = newObj.GetComponent<OneSidedSawEnemy>();

		oneSidedSawEnemy.InitOneSidedSawEnemy (intervalSettings, intervalSettings.SafeZone);
		oneSidedSawEnemy.SetRingRadius (radiusType);

		if (!ring.SetFreePositionForStatic (oneSidedSawEnemy)) {
			UnityEngine.Object.Destroy(newObj);
			return;
		}

		ring.AttachToRing (oneSidedSawEnemy, false);
	}

	/// <summary>
	/// Same prefab as the static saw but with a zero safe zone, and placed through the non-static
	/// positioning.
	/// </summary>
	private void GenerateOneSidedSawEnemyPendulum(Ring ring, RingRadiusType radiusType, EnemyIntervalSettings intervalSettings)
	{
		var newObj = UnityEngine.Object.Instantiate (OneSidedSawEnemyPrefab);
		var oneSidedSawEnemy = newObj.GetComponent<OneSidedSawEnemy>();

		oneSidedSawEnemy.InitOneSidedSawEnemy (intervalSettings, 0);
		oneSidedSawEnemy.SetRingRadius (radiusType);

		ring.SetFreePositionForNonStatic(oneSidedSawEnemy);
		ring.AttachToRing (oneSidedSawEnemy, false);
	}

	/// <summary>
	/// Created with no partner. Its external partner is made on the next ring by
	/// GenerateExternalTwoSidedSaws.
	/// </summary>
	private void GenerateTwoSidedSawEnemyPendulum(Ring ring, RingRadiusType radiusType, EnemyIntervalSettings intervalSettings)
	{
		var newObj = UnityEngine.Object.Instantiate (TwoSidedSawEnemyPrefab);
		var twoSidedSawEnemy = newObj.GetComponent<TwoSidedSawEnemy>();
		
		twoSidedSawEnemy.InitTwoSidedSawEnemy (intervalSettings, null, 0);
		twoSidedSawEnemy.SetRingRadius (radiusType);

		ring.SetFreePositionForNonStatic(twoSidedSawEnemy);
		ring.AttachToRing (twoSidedSawEnemy, false);
	}
#endregion

}
