/*
 * Splits coin rewards across the Coin children found at Start and drops them into the scene. Value
 * goes through the static AddCoin, which holds it in a reserve until the reserve covers one coin.
 * HowManyCoin then compares the reserve with the current wave's stage reward to choose how many
 * coins to drop. A fairy reward or an ability state change can switch on single-coin mode. Start
 * must run before AddCoin, since it fills the pool.
 */
using System;
using System.Collections;
using UnityEngine;

public class CoinPool : Singleton<CoinPool>
{
	private Coin[] mCoins;

	private Currency mStageCoin = Currency.CoinSack(0.0);

	private Currency mReservedCoin = Currency.CoinSack(0.0);

	public float MinForce;

	public float MaxForce;

	public float AutoCollectTime;

	public Transform CoinUiPosition;

	public int CoinInScene;

	private int mCoinNumber;

	private bool mOneCoin;

	public Animator UICoinAnimation;

	private void Start()
	{
		Singleton<Fairy>.Instance.OnFairyCollected += OnFairyCollected;
		Singleton<GameManager>.Instance.OnAbilityStateChanged += Instance_OnAbilityStateChanged;
		Singleton<GameManager>.Instance.OnWaveChanged += OnWaveChanged;
		this.mCoins = base.gameObject.GetComponentsInChildren<Coin>(true);
	}

	private void Instance_OnAbilityStateChanged(Ability ability, AbilityState prevState, bool isLoading)
	{
		if (ability.Type == Abilities.GanjGharoon)
		{
			// Single-coin mode turns on only when the ability leaves the Ready state; any other
			// change of this ability turns it off.
			this.mOneCoin = (prevState == AbilityState.Ready);
		}
	}

	private void OnFairyCollected(RewardType type, float duration)
	{
		if (type == RewardType.GanjeGharoon)
		{
			this.mOneCoin = true;
			base.StartCoroutine(this.EndOneCoinAfter(duration));
		}
	}

	private IEnumerator EndOneCoinAfter(float time)
	{
		yield return new WaitForSeconds(time);
		this.mOneCoin = false;
	}

	private void OnWaveChanged(Wave prevWave, Wave newWave)
	{
		// Reads the static current wave rather than the newWave argument.
		this.mStageCoin.Coins = GameManager.CurrentWave.StageReward;
	}

	private void Update()
	{
		// Once the dropped-coin count reaches the pool size, every coin is collected.
		if (this.CoinInScene >= this.mCoins.Length)
		{
			this.CollectAllCoin();
		}
	}

	public static void AddCoin(Currency coinWorth, Transform dropPosition, bool instantPickup)
	{
		Singleton<CoinPool>.Instance.mReservedCoin.Add(coinWorth);
		if (Singleton<CoinPool>.Instance.mReservedCoin.Covers(Currency.CoinSack(1.0)))
		{
			Singleton<CoinPool>.Instance.HowManyCoin(Singleton<CoinPool>.Instance.mReservedCoin);
			// Example: reserve 30 and stage reward 5 give 30 > 25, so 7 coins, each worth 30/7.
			Currency worth = Currency.CoinSack(Singleton<CoinPool>.Instance.mReservedCoin.Coins / Singleton<CoinPool>.Instance.mCoinNumber);
			int num = 0;
			for (int i = 0; i < Singleton<CoinPool>.Instance.mCoins.Length; i++)
			{
				// Drops at most mCoinNumber coins, and fewer if not enough are in the pool. The
				// shares of coins that could not drop stay in the reserve.
				if (Singleton<CoinPool>.Instance.mCoins[i].CoinState == CoinState.InPool && num + 1 <= Singleton<CoinPool>.Instance.mCoinNumber)
				{
					num++;
					Singleton<CoinPool>.Instance.mCoins[i].DropCoin(worth, dropPosition, instantPickup);
					Singleton<CoinPool>.Instance.CoinInScene++;
				}
			}
			// Keeps the value of the shares that could not drop; if all dropped, the reserve
			// becomes zero.
			Singleton<CoinPool>.Instance.mReservedCoin = Currency.CoinSack(worth.Coins * (Singleton<CoinPool>.Instance.mCoinNumber - num));
		}
	}

	private void HowManyCoin(Currency worth)
	{
		// Single-coin mode, or a reserve below the stage reward, drops one coin holding the whole
		// reserve.
		if (this.mOneCoin || worth.Coins < this.mStageCoin.Coins)
		{
			this.mCoinNumber = 1;
		}
		else if (worth.Coins > 10.0 * this.mStageCoin.Coins)
		{
			this.mCoinNumber = 10;
		}
		else if (worth.Coins > 5.0 * this.mStageCoin.Coins)
		{
			this.mCoinNumber = 7;
		}
		else if (worth.Coins >= 1.0 * this.mStageCoin.Coins)
		{
			this.mCoinNumber = 5;
		}
	}

	public void CollectAllCoin()
	{
		Array.ForEach<Coin>(this.mCoins, delegate(Coin coin)
		{
			coin.CollectCoin();
		});
	}
}
