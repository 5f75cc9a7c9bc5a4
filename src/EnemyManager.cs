/*
 * Keeps the live enemy list and shares each enemy's HP among incoming attacks so attackers do not
 * all pile onto one target. Each registered enemy has a TargetEntry whose ReservedHP starts at its
 * HP and falls as Attack and Headshot hand out damage. When a reserve hits zero, the number of
 * attacks needed is fixed, and RegisterAttackHit flags the hit reaching that count as the killing
 * blow before calling Enemy.TakeDamage. New and landed attacks are broadcast once per frame from
 * Update, enemies come from round-robin pools built at Start, and the smallest-x enemy steers the
 * camera and Arash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemyManager : Singleton<EnemyManager>
{
	public string[] Animations;
	public GameObject Arash;
	public GameObject CamParrent;
	public GameObject Camera;
	public Transform Target;
	public float GoldChestChance;
	public int BaseWaveCount;
	public int EnemiesInWave;
	public int BossTime;
	public float AttackBorderX;

	/// <summary>
	/// Start fills this with every TargetLimb except Head, Underneath, Max and Any.
	/// </summary>
	private List<TargetLimb> mSelectableLimbs;
	private int mWaveCount;
	private GameObject EnemyPoolHolder;
	private GameObject BigBossPoolHolder;
	private GameObject ChestEnemyPoolHolder;

	public int EnemyPoolPopulation;
	public Transform SleepPosition;
	public Transform[] EnemySpawnPoints;

	public delegate void AttackCallback(List<Attack> attacks);
	public event AttackCallback OnAttacksInitiated;
	public event AttackCallback OnAttacksHit;

	private List<Enemy> mEnemies = new List<Enemy>();

	/// <summary>
	/// One reserve entry per registered enemy; AddEnemy and RemoveEnemy keep it in step with
	/// mEnemies.
	/// </summary>
	private Dictionary<Enemy, TargetEntry> mTargets = new Dictionary<Enemy, TargetEntry>();

	private List<Attack> mCandidateAttacks = new List<Attack>();
	private List<Attack> mAttacksApplied = new List<Attack>();
	/// <summary>
	/// Attacks created but not yet landed; RegisterAttackHit removes them and cancellation walks
	/// this list.
	/// </summary>
	private List<Attack> mAttacksOnGoing = new List<Attack>();

	/// <summary>
	/// Normal-enemy pools are listed in unlock order, so a type index means unlock order; boss
	/// pools follow BigBossOrder.
	/// </summary>
	private Dictionary<EnemyType, List<EnemyPool>> mBigPool = new Dictionary<EnemyType, List<EnemyPool>>();
	/// <summary>
	/// Prefab names already pooled, so unlocking the same prefab twice adds no second pool.
	/// </summary>
	private HashSet<string> mClonedEnemies = new HashSet<string>();

	public int WaveCount
	{
		get { return mWaveCount; }
	}

	public int FinalBossTime
	{
		// E.g. BossTime 30 with a 0.5 bonus gives 45.
		get { return Mathf.RoundToInt(BossTime * (1.0f + StatManager.GetStat(BonusCategory.ArtifactBossTime))); }
	}

	private void Start()
	{
		mSelectableLimbs = (from limb in Enums.ValuesOf<TargetLimb>() select limb).ToList();
		mSelectableLimbs.Remove(TargetLimb.Head);
		mSelectableLimbs.Remove(TargetLimb.Underneath);
		mSelectableLimbs.Remove(TargetLimb.Max);
		mSelectableLimbs.Remove(TargetLimb.Any);
		InitializePooling();
	}

	public void UpdateNumberOfWaves()
	{
		// E.g. 10 base waves with a 0.2 reduction gives 8.
		mWaveCount = Mathf.RoundToInt(BaseWaveCount * (1.0f - StatManager.GetStat(BonusCategory.ArtifactWaveReduction)));
	}

	private void Update()
	{
		if (mEnemies.Count != 0)
		{
			PutEnemiesInView();
		}

		// Landed attacks are announced before new ones; each list is cleared right after its
		// callback, so listeners must copy it to keep it.
		BroadcastAppliedAttacks();
		BroadcastCandidateAttacks();
	}

	public void PutEnemiesInView()
	{
		Enemy enemy = mEnemies[0];
		for (int i = 1; i < mEnemies.Count; i++)
		{
			if (enemy.transform.position.x > mEnemies[i].transform.position.x)
			{
				enemy = mEnemies[i];
			}
		}
		Vector3 arashGoal = new Vector3(12, 11, enemy.BodyParts[0].transform.position.z);
		Vector3 camGoal = new Vector3(enemy.BodyParts[0].transform.position.x, 0, 0);
		// Height is 1 - x/50, e.g. x = 25 gives 0.5; normal waves clamp it to 0.27-0.7 and boss
		// waves hold it at 0.27.
		float camY = -(((enemy.transform.position.x) / 50) - 1);

		if (GameManager.CurrentWave.IsBossWave())
		{
			camY = Mathf.Clamp(camY, 0.27f, 0.27f);
			Camera.transform.localPosition = new Vector3(0.147f, camY, -0.113f);

			var goalRotation = Quaternion.LookRotation(arashGoal - Arash.transform.position);
			Arash.transform.rotation = Quaternion.Slerp(Arash.transform.rotation, goalRotation, Time.deltaTime * 2);

			// At x = 50 the camera aims at the body's height; at x = 0 it aims 15 units lower.
			var offset = new Vector3(0, (enemy.BodyParts[0].transform.position.y - ((50 - enemy.transform.position.x) / 50) * 15), 0);
			var goalRotation2 = Quaternion.LookRotation(camGoal - offset);
			CamParrent.transform.rotation = Quaternion.Slerp(CamParrent.transform.rotation, goalRotation2, Time.deltaTime * 3);
		}
		else
		{
			camY = Mathf.Clamp(camY, 0.27f, 0.7f);
			Camera.transform.localPosition = new Vector3(0.147f, camY, -0.113f);

			var goalRotation = Quaternion.LookRotation(arashGoal - Arash.transform.position);
			Arash.transform.rotation = Quaternion.Slerp(Arash.transform.rotation, goalRotation, Time.deltaTime * 2);

			var goalRotation2 = Quaternion.LookRotation(camGoal - CamParrent.transform.position);
			CamParrent.transform.rotation = Quaternion.Slerp(CamParrent.transform.rotation, goalRotation2, Time.deltaTime * 3);
		}
	}

	private void InitializePooling()
	{
		BigBossPoolHolder = new GameObject("BigBoss Pool Holder");
		EnemyPoolHolder = new GameObject("Enemy Pool Holder");
		ChestEnemyPoolHolder = new GameObject("Chest Enemy Pool Holder");

		mBigPool[EnemyType.Enemy] = new List<EnemyPool>();
		mBigPool[EnemyType.Boss] = new List<EnemyPool>();
		mBigPool[EnemyType.GoldChest] = new List<EnemyPool>();

		var stageData = GameManager.Instance.StageData;
		for (int i = 0; i < stageData.BigBossOrder.Length; i++)
		{
			mBigPool[EnemyType.Boss].Add(new EnemyPool(1, stageData.BigBossOrder[i], BigBossPoolHolder));
		}

		foreach (var enemy in stageData.DefaultUnlockedEnemies)
		{
			UnlockEnemyForPooling(enemy);
		}

		// The chest pool holds one object, so every pick reuses it.
		mBigPool[EnemyType.GoldChest].Add(new EnemyPool(1, stageData.GoldenCart.gameObject, ChestEnemyPoolHolder));
	}

	public void UnlockEnemyForPooling(GameObject enemySource)
	{
		if (mClonedEnemies.Contains(enemySource.name)) return;
		mBigPool[EnemyType.Enemy].Add(new EnemyPool(EnemyPoolPopulation, enemySource, EnemyPoolHolder));
		mClonedEnemies.Add(enemySource.name);
	}

	public Vector3 GetRandomSpawnPosition(EnemyType type)
	{
		switch (type)
		{
			case EnemyType.Enemy:
				{
					// Only normal enemies spawn at a random point; bosses and chests use the
					// first.
					return EnemySpawnPoints[Random.Range(0, EnemySpawnPoints.Length)].position;
				}
			default:
				{
					return EnemySpawnPoints[0].position;
				}
		}
	}

	/// <summary>
	/// A typeIndex of -1 picks automatically: a random pool for normal enemies, pool 0 for the
	/// chest, and for bosses the stage level decides.
	/// </summary>
	public Enemy PickEnemy(EnemyType type, int typeIndex)
	{
		var pools = mBigPool[type];
		Enemy pickedEnemy = null;

		switch (type)
		{
			case EnemyType.Enemy:
				{
					if (typeIndex == -1)
					{
						typeIndex = Random.Range(0, pools.Count);
					}
					break;
				}
			case EnemyType.Boss:
				{
					int level = GameManager.CurrentStage.Level;
					// Bosses appear only on levels divisible by 5; other levels get a normal
					// enemy.
					if (level % 5 != 0)
					{
						return PickEnemy(EnemyType.Enemy, typeIndex);
					}
					if (typeIndex == -1)
					{
						// Level 5 takes boss 0, level 10 boss 1, and the order wraps past the end
						// of BigBossOrder.
						typeIndex = ((level / 5) - 1) % GameManager.Instance.StageData.BigBossOrder.Length;
					}
					break;
				}
			case EnemyType.GoldChest:
				{
					if (typeIndex == -1)
					{
						typeIndex = 0;
					}
					break;
				}
			default:
				{
					Log.e("[EnemyManager] Enemy type not supported to pick: " + type);
					return null;
				}
		}

		try
		{
			// An index outside the pools throws and is returned as null; pools hand out objects
			// round-robin, so a returned enemy may still be dying, which WakeUp handles.
			pickedEnemy = pools[typeIndex].PickNext();
			pickedEnemy.IndexInPool = typeIndex;
			return pickedEnemy;
		}
		catch (Exception)
		{
			return null;
		}

	}

	public static double CurrentHPSum
	{
		get { return Singleton<EnemyManager>.Instance.mEnemies.Sum(enemy => enemy.HP); }
	}

	public static int Count
	{
		get { return Singleton<EnemyManager>.Instance.mEnemies.Count; }
	}

	public static Enemy GetEnemy(int index)
	{
		return Singleton<EnemyManager>.Instance.mEnemies[index];
	}

	public static List<Enemy> GetEnemies()
	{
		return Singleton<EnemyManager>.Instance.mEnemies;
	}

	public static void AddEnemy(Enemy enemy)
	{
		if (Singleton<EnemyManager>.Instance.mEnemies.Contains(enemy))
		{
			return;
		}
		Singleton<EnemyManager>.Instance.mEnemies.Add(enemy);
		Singleton<EnemyManager>.Instance.mTargets[enemy] = new TargetEntry(enemy, enemy.HP);
	}

	public static void RemoveEnemy(Enemy enemy, bool removeOnGoingAttacksToo)
	{
		Singleton<EnemyManager>.Instance.mEnemies.Remove(enemy);
		Singleton<EnemyManager>.Instance.mTargets.Remove(enemy);

		// Die passes false and lets in-flight attacks land on an unregistered enemy; Eliminate
		// passes true to cancel them.
		if (removeOnGoingAttacksToo)
		{
			foreach (var attack in Singleton<EnemyManager>.Instance.mAttacksOnGoing)
			{
				if (attack.Enemy == enemy)
				{
					attack.Cancel();
				}
			}
		}
	}

	/// <summary>
	/// Prefers the most unclaimed HP; once every reserve is spent it falls back to the most actual
	/// HP. Returns null only when no enemy is registered.
	/// </summary>
	private TargetEntry SelectNewTarget()
	{
		var targets = mTargets.Values.ToList();
		targets.Sort(TargetEntry.ReverseCompareReserve);

		if (targets.Count == 0)
		{
			return null;
		}

		// If even the largest reserve is zero, all HP is claimed and the enemy with the most HP
		// is returned.
		if (targets.First().ReservedHP > 0)
		{
			return mTargets[targets.First().Enemy];
		}

		targets.Sort(TargetEntry.ReverseCompareHp);
		return mTargets[targets.First().Enemy];
	}

	/// <summary>
	/// A preferred enemy is kept only while it is registered and still has unclaimed HP.
	/// </summary>
	private TargetEntry SelectTargetEntry(Enemy preferredEnemy)
	{
		if (preferredEnemy == null)
		{
			return SelectNewTarget();
		}

		if (!mTargets.ContainsKey(preferredEnemy))
		{
			return SelectNewTarget();
		}

		if (mTargets[preferredEnemy].ReservedHP == 0)
		{
			return SelectNewTarget();
		}

		return mTargets[preferredEnemy];
	}

	private TargetLimb SelectTargetLimb(TargetLimb requestedLimb)
	{
		// Max means any limb, picked at random from mSelectableLimbs.
		return requestedLimb == TargetLimb.Max ? mSelectableLimbs.PickOne() : requestedLimb;
	}

	/// <summary>
	/// One attack claims the target's whole remaining reserve, so it becomes the last attack
	/// needed.
	/// </summary>
	public Attack Headshot(IAttacker attacker)
	{
		var targetEntry = SelectTargetEntry(null);
		if (targetEntry == null)
		{
			return global::Attack.Fake;
		}

		var attack = new Attack(attacker, targetEntry.Enemy, targetEntry.ReservedHP, targetEntry.ReservedHP, TargetLimb.Head);
		attack.AddFlag(AttackFlag.Headshot);
		targetEntry.ReservedHP -= attack.ActualDamage;
		targetEntry.CountOfNeededAttacks = ++targetEntry.CountOfInitiatedAttacks;
		mCandidateAttacks.Add(attack);
		mAttacksOnGoing.Add(attack);
		return attack;
	}

	public Attack Attack(IAttacker attacker, double requestedDamage, TargetLimb requestedLimb, Enemy preferredEnemy)
	{
		var targetEntry = SelectTargetEntry(preferredEnemy);
		if (targetEntry == null)
		{
			return global::Attack.Fake;
		}

		// Damage is capped by the reserve, or by actual HP once the reserve is spent. E.g. at 100
		// HP, three 40-damage attacks get 40, 40 and 20; the third empties the reserve and sets
		// the needed count to 3.
		var attack = new Attack(attacker, targetEntry.Enemy, requestedDamage,
			Math.Min(requestedDamage, targetEntry.ReservedHP > 0 ? targetEntry.ReservedHP : targetEntry.Enemy.HP), SelectTargetLimb(requestedLimb));

		if (attack.Valid)
		{
			targetEntry.ReservedHP -= attack.ActualDamage;
			targetEntry.CountOfInitiatedAttacks++;
			if (targetEntry.ReservedHP == 0)
			{
				targetEntry.CountOfNeededAttacks = targetEntry.CountOfInitiatedAttacks;
			}
			mCandidateAttacks.Add(attack);
			mAttacksOnGoing.Add(attack);
		}

		return attack;
	}

	private void BroadcastCandidateAttacks()
	{
		if (mCandidateAttacks.Count == 0)
		{
			return;
		}

		var callback = OnAttacksInitiated;
		if (callback != null)
		{
			callback(mCandidateAttacks);
		}

		mCandidateAttacks.Clear();
	}

	private void BroadcastAppliedAttacks()
	{
		if (mAttacksApplied.Count == 0)
		{
			return;
		}

		var callback = OnAttacksHit;
		if (callback != null)
		{
			callback(mAttacksApplied);
		}

		mAttacksApplied.Clear();
	}

	public void RegisterAttackHit(Attack attack)
	{
		mAttacksOnGoing.Remove(attack);

		if (attack.Cancelled)
		{
			return;
		}

		if (!mTargets.ContainsKey(attack.Enemy))
		{
			return;
		}

		var targetEntry = mTargets[attack.Enemy];

		// The hit that reaches the needed count is the killing blow, e.g. the third of three.
		// Until the reserve is spent the needed count stays 0, which this count never equals.
		if (++targetEntry.CountOfAppliedAttacks == targetEntry.CountOfNeededAttacks)
		{
			attack.AddFlag(AttackFlag.KillingBlow);
		}

		attack.Enemy.TakeDamage(attack);
		mAttacksApplied.Add(attack);
	}

	public void CancelOnGoingAttacks()
	{
		foreach (var attack in mAttacksOnGoing)
		{
			attack.Cancel();
		}
	}

	/// <summary>
	/// Fixed set of inactive clones under a holder, named after the prefab with " #1", " #2" and so
	/// on.
	/// </summary>
	private class EnemyPool
	{
		private int mCurrentIndex;
		private Enemy[] mEnemies;

		public EnemyPool(int count, GameObject source, GameObject parent)
		{
			mCurrentIndex = -1;
			mEnemies = new Enemy[count];
			for (int i = 0; i < count; i++)
			{
				var name = source.name + " #" + (i + 1);
				mEnemies[i] = ClonePrefab(name, source, parent);
			}
		}

		private Enemy ClonePrefab(string name, GameObject source, GameObject holder)
		{
			var enemy = UnityEngine.Object.Instantiate(source).GetComponent<Enemy>();
			enemy.name = name;
			enemy.gameObject.SetActive(false);
			enemy.gameObject.transform.parent = holder.transform;
			return enemy;
		}

		/// <summary>
		/// Starts at -1, so with three clones picks run 0, 1, 2, 0, 1 and so on.
		/// </summary>
		public Enemy PickNext()
		{
			if (++mCurrentIndex == mEnemies.Length)
			{
				mCurrentIndex = 0;
			}

			return mEnemies[mCurrentIndex];
		}
	}

	private class TargetEntry
	{
		public Enemy Enemy;
		public double ReservedHP;
		public int CountOfInitiatedAttacks = 0;
		public int CountOfAppliedAttacks = 0;
		public int CountOfNeededAttacks = 0;

		public TargetEntry(Enemy inst, double value)
		{
			Enemy = inst;
			this.ReservedHP = value;
		}

		/// <summary>
		/// Used with List.Sort to order entries by ReservedHP, largest first; ReverseCompareHp does
		/// the same by current HP.
		/// </summary>
		public static int ReverseCompareReserve(TargetEntry target1, TargetEntry target2)
		{
			if (target1.ReservedHP < target2.ReservedHP)
			{
				return 1;
			}
			if (target1.ReservedHP == target2.ReservedHP)
			{
				return 0;
			}
			return -1;

		}

		public static int ReverseCompareHp(TargetEntry target1, TargetEntry target2)
		{
			if (target1.Enemy.HP < target2.Enemy.HP)
			{
				return 1;
			}
			if (target1.Enemy.HP == target2.Enemy.HP)
			{
				return 0;
			}
			return -1;
		}
	}
}
