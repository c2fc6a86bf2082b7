/*
 * Detects two kinds of moment on the player's ring: enemies about to meet near the player, and an
 * enemy near a hole with another enemy placed past that hole. While such a moment lasts, one enemy
 * is hidden. Each update first ends incidents whose hidden enemy has moved farther from the player
 * than its activation angle. Then, on the player's ring only and unless the level disables it, it
 * scans enemy pairs across the external and internal radii and enemy-hole pairs. The incident list
 * is the shared state: starting an incident hides its active enemy, stopping it unhides the enemy,
 * and IsSameIncident prevents duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RingIncidentsManager : RingAttachedObject
{
	private List<RingIncident> incidentsList = new List<RingIncident>();

	public bool IsPlayerRing
	{
		get
		{
			return ParentRing == GameManager.Instance.PlayerRing;
		}
	}

	public override void UpdateRAObject()
	{
		UpdateIncidentStates();
		if (IsPlayerRing && !GameManager.LevelSettings.DisableIncidentsDetecting)
		{
			CheckForNewIncidents();	
		}
	}

	private void UpdateIncidentStates()
	{
		// Off the player's ring, every incident is ended and dropped, which leaves nothing for the
		// loop below.
		if (!IsPlayerRing)
		{
			incidentsList.ForEach(i =>
			{
				i.StopIncident();
			});
			incidentsList.Clear();
		}

		// Removals are collected first because the list cannot change while it is being
		// enumerated.
		var toRemove = new List<RingIncident>();
		var player = GameManager.Instance.Player;
		foreach (var incident in incidentsList)
		{
			if (incident.IsActive(player)) continue;
			incident.StopIncident();
			toRemove.Add(incident);
		}
		toRemove.ForEach(i => incidentsList.Remove(i));
	}

	private void CheckForNewIncidents()
	{
		var externalEnemies = ParentRing.GetRingObjects<BaseEnemy>(RingRadiusType.External);
		var internalEnemies = ParentRing.GetRingObjects<BaseEnemy>(RingRadiusType.Internal);

		CheckIncidentsEnemyEnemy(externalEnemies, internalEnemies);
		// External enemies are paired with internal holes and internal enemies with external
		// holes, each call passing the radius its holes sit on.
		CheckIncidentsEnemyHole(externalEnemies, ParentRing.GetInternalHoles(), RingRadiusType.Internal);
		CheckIncidentsEnemyHole(internalEnemies, ParentRing.GetExternalHoles(), RingRadiusType.External);
	}

	#region For Enemies
	private void CheckIncidentsEnemyEnemy(IEnumerable<BaseEnemy> externalEnemies, IEnumerable<BaseEnemy> internalEnemies)
	{
		var player = GameManager.Instance.Player;
		var activationAngle = 0f;
		foreach (var enemy1 in externalEnemies)
		{
			foreach (var enemy2 in internalEnemies)
			{
				// A pair is skipped when both enemies are static or either is already hidden,
				// which also keeps an enemy hidden by one incident out of new ones.
				if (enemy1.IsStatic && enemy2.IsStatic) continue;
				if (enemy1.IsHided || enemy2.IsHided) continue;
				if (incidentsList.OfType<EnemyEnemyRingIncident>().Any(i => i.IsSameIncident(enemy1, enemy2))) continue;
				if(IsIncident(enemy1, enemy2, player, out activationAngle)) AddNewEnemyEnemyIncident(enemy1, enemy2, activationAngle);
			}
		}
	}

	private bool IsIncident(BaseEnemy e1, BaseEnemy e2, AbstractPlayer p, out float activationAngle)
	{
		if (!CheckForDistanceEnemyEnemy(e1, e2, p, out activationAngle)) return false;
		if (!CheckForPositionEnemyEnemy(e1, e2, p)) return false;
		return true;
	}

	/// <summary>
	/// The enemies must be within 0.66 of the activation angle of each other, and each within the
	/// full angle of the player; e.g. with an angle of 45 they must be within 29.7 of each other.
	/// </summary>
	private bool CheckForDistanceEnemyEnemy(BaseEnemy e1, BaseEnemy e2, AbstractPlayer p, out float activationAngle)
	{
		activationAngle = GetActivationAngleEnemyEnemy(e1, e2, p);
		return
			e1.AngleDistance(e2) <= activationAngle * 0.66f &&
			e1.AngleDistance(p) <= activationAngle &&
			e2.AngleDistance(p) <= activationAngle;
	}

	/// <summary>
	/// Rejects a pair on the same side of the player unless the player moves toward that side. Also
	/// rejects a pair on opposite sides when each enemy moves in the direction matching its own
	/// side.
	/// </summary>
	private bool CheckForPositionEnemyEnemy(BaseEnemy e1, BaseEnemy e2, AbstractPlayer p)
	{
		var sideE1 = p.GetRelativeSide(e1);
		var sideE2 = p.GetRelativeSide(e2);
		if (sideE1 == sideE2 && p.RingMovingDirection != sideE1) return false;
		if (sideE1 != sideE2 && sideE1 == e1.RingMovingDirection && sideE2 == e2.RingMovingDirection) return false;
		return true;
	}

	/// <summary>
	/// The nested maxima give the largest of the three angle speeds, e.g. player 30 and enemies 20
	/// and 45 give 45.
	/// </summary>
	private float GetActivationAngleEnemyEnemy(BaseEnemy e1, BaseEnemy e2, AbstractPlayer p)
	{
		return Mathf.Max(Mathf.Max(p.AngleSpeed, e1.AngleSpeed), Mathf.Max(p.AngleSpeed, e2.AngleSpeed));
	}
	
	private void AddNewEnemyEnemyIncident(BaseEnemy enemy1, BaseEnemy enemy2, float activationAngle)
	{
		RingIncident inc = null;
		// Which enemy becomes the hidden active one is chosen with even odds, which is why the
		// enemy pair check matches both orders.
		if (UnityEngine.Random.value < 0.5f)
		{
			inc = new EnemyEnemyRingIncident(enemy1, enemy2, activationAngle);
		}
		else
		{
			inc = new EnemyEnemyRingIncident(enemy2, enemy1, activationAngle);
		}
		incidentsList.Add(inc);
		inc.StartIncident();
	}
	#endregion

	#region For Holes
	private void CheckIncidentsEnemyHole(IEnumerable<BaseEnemy> enemies, IEnumerable<Hole> holes, RingRadiusType holeRadius)
	{
		var player = GameManager.Instance.Player;
		var activationAngle = 0f;
		foreach (var enemy in enemies)
		{
			foreach (var hole in holes)
			{
				if (enemy.IsStatic || enemy.IsHided) continue;
				if (incidentsList.OfType<EnemyHoleRingIncident>().Any(i => i.IsSameIncident(enemy, hole))) continue;
				if(IsIncident(enemy, hole, player, holeRadius, out activationAngle)) AddNewEnemyHoleIncident(enemy, hole, activationAngle);
			}
		}
	}

	private bool IsIncident(BaseEnemy e, Hole h, AbstractPlayer p, RingRadiusType holeRadius, out float activationAngle)
	{
		// The hole's side relative to the player, reused by the position check and the after-hole
		// check.
		var holeSide = p.GetRelativeSide(h);
		if (!CheckForDistanceEnemyHole(e, h, p, out activationAngle)) return false;
		if (!CheckForPositionEnemyHole(e, h, p, holeSide)) return false;
		if (!CheckForEnemyAfterHole(h, holeRadius, holeSide)) return false;
		return true;
	}

	private bool CheckForDistanceEnemyHole(BaseEnemy e, Hole h, AbstractPlayer p, out float activationAngle)
	{
		activationAngle = GetActivationAngleEnemyHole(e, h, p);
		// The safe zone shrinks by half the enemy's angle size and is floored at zero, e.g. 10 − 8
		// / 2 = 6, while 10 − 24 / 2 = −2 becomes 0.
		var safeZone = h.SafeZone - e.ActualAngleSize / 2f;
		if (safeZone < 0) safeZone = 0f; 
		return
			RingObjectUtils.IsTouchedSafe(e.AnglePosition, e.ActualAngleSize, 0f, h.AnglePosition, h.ActualAngleSize, safeZone) &&
			e.AngleDistance(p) <= activationAngle &&
			h.AngleDistance(p) <= activationAngle;
	}

	private bool CheckForPositionEnemyHole(BaseEnemy e, Hole h, AbstractPlayer p, RingMovingDirection holeSide)
	{
		var sideE1 = p.GetRelativeSide(e);
		var sideE2 = h.GetRelativeSide(e);
		// The hole must lie on the side the player moves toward. An enemy on the same side of both
		// the player and the hole that moves that way with positive speed is rejected.
		if (holeSide != p.RingMovingDirection) return false;
		if (sideE2 == sideE1 && sideE1 == e.RingMovingDirection && e.AngleSpeed > 0f) return false;
		return true;
	}

	bool CheckForEnemyAfterHole(Hole h, RingRadiusType holeRadius, RingMovingDirection holeSide)
	{
		// An internal hole leads to the next ring and an external hole to the previous ring; with
		// no such ring, no incident is raised.
		var toRing = holeRadius == RingRadiusType.Internal ? ParentRing.NextRing : ParentRing.PreviousRing;
		if (toRing == null) return false;
		var enemiesAtRing = toRing.GetRingObjects<BaseEnemy>(RingObjectUtils.GetOppositeRadius(holeRadius));
		foreach (var enemy in enemiesAtRing)
		{
			// Only enemies on the facing radius of that ring that touch the hole, safe zone
			// included, count. The check succeeds when the hole is on the same side of that enemy
			// as it is of the player.
			if (!RingObjectUtils.IsTouchedSafe(h.AnglePosition, h.ActualAngleSize, h.SafeZone, enemy.AnglePosition, enemy.ActualAngleSize, 0f)) continue;
			var enemySide = enemy.GetRelativeSide(h);
			if (enemySide == holeSide) return true;
		}
		return false;
	}

	private float GetActivationAngleEnemyHole(BaseEnemy e, Hole h, AbstractPlayer p)
	{
		// Half the larger of the player's and the enemy's angle speeds, e.g. 30 and 50 give 25.
		return Mathf.Max(Mathf.Max(p.AngleSpeed, e.AngleSpeed)) / 2f;
	}
	
	private void AddNewEnemyHoleIncident(BaseEnemy enemy, Hole hole, float activationAngle)
	{
		var inc = new EnemyHoleRingIncident(enemy, hole, activationAngle);
		incidentsList.Add(inc);
		inc.StartIncident();
	}
	#endregion
	
	#region INTERNAL CLASSES

	/// <summary>
	/// Hides its active enemy from StartIncident until StopIncident, and reports itself active
	/// while that enemy is within the activation angle of the player.
	/// </summary>
	public abstract class RingIncident
	{
		public RingIncident(BaseEnemy activeEnemy, float activationAngle)
		{
			ActiveEnemy = activeEnemy;
			ActivateAngle = activationAngle;
		}

		protected BaseEnemy ActiveEnemy { get; private set; }

		protected float ActivateAngle { get; private set; }

		public bool IsActive(AbstractPlayer player)
		{
			return ActiveEnemy.AngleDistance(player) <= ActivateAngle;
		}

		public void StartIncident()
		{
			ActiveEnemy.SetHided(true, true);
		}

		public void StopIncident()
		{
			ActiveEnemy.SetHided(false, true);
		}
	}

	public class EnemyEnemyRingIncident : RingIncident
	{
		public EnemyEnemyRingIncident(BaseEnemy activeEnemy, BaseEnemy passiveEnemy, float activationAngle) : base(activeEnemy, activationAngle)
		{
			PassiveEnemy = passiveEnemy;
		}

		protected BaseEnemy PassiveEnemy { get; private set; }

		/// <summary>
		/// Order-insensitive, so it matches pairs created in either order.
		/// </summary>
		public bool IsSameIncident(BaseEnemy e1, BaseEnemy e2)
		{
			return (ActiveEnemy == e1 && PassiveEnemy == e2) || (ActiveEnemy == e2 && PassiveEnemy == e1);
		}
	}

	public class EnemyHoleRingIncident : RingIncident
	{
		public EnemyHoleRingIncident(BaseEnemy activeEnemy, Hole passiveEnemy, float activationAngle) : base(activeEnemy, activationAngle)
		{
			PassiveEnemy = passiveEnemy;
		}

		protected Hole PassiveEnemy { get; private set; }

		/// <summary>
		/// Order-sensitive: the enemy is always the active side and the hole the passive one.
		/// </summary>
		public bool IsSameIncident(BaseEnemy e, Hole h)
		{
			return (ActiveEnemy == e && PassiveEnemy == h);
		}
	}

	#endregion
}
