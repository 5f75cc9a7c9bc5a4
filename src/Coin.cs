using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled coin under CoinPool. Dropped, it pops out of where it fell and waits to be collected;
/// collected, its worth goes to the player's balance and it flies to the coin counter, then back
/// into the pool.
/// <para>One coroutine carries the coin from drop to pool, so nothing has to be stopped.</para>
/// </summary>
public class Coin : MonoBehaviour
{
    // Seconds the coin pops out for, and seconds it flies to the counter.
    private const float PopDuration = 0.5f;
    private const float FlyDuration = 0.5f;

    private CoinState mState = CoinState.InPool;
    private Currency mWorth;

    public CoinState CoinState { get { return mState; } }

    /// <summary>
    /// Drops the coin at the given place, or at the pool when it is null. An instant pickup is
    /// collected as soon as it has popped out; any other coin is collected after the pool's
    /// AutoCollectTime.
    /// </summary>
    public void DropCoin(Currency worth, Transform dropPosition, bool instantPickup)
    {
        mWorth = worth;
        mState = CoinState.Dropped;
        transform.position = dropPosition != null ? dropPosition.position : transform.parent.position;
        gameObject.SetActive(true);
        StartCoroutine(Drop(instantPickup));
    }

    /// <summary>
    /// Credits a dropped coin; a coin in the pool or already collected is left alone.
    /// </summary>
    public void CollectCoin()
    {
        if (mState != CoinState.Dropped)
            return;

        mState = CoinState.Collected;
        Singleton<CoinPool>.Instance.CoinInScene--;
        Player.AddCredit(mWorth);
    }

    private IEnumerator Drop(bool instantPickup)
    {
        var pool = Singleton<CoinPool>.Instance;
        var velocity = new Vector3(Random.Range(-1f, 1f), 1f, 0f) * Random.Range(pool.MinForce, pool.MaxForce);
        float dropTime = Time.time;

        // Pops out and slows to a stop.
        for (float t = 0; t < PopDuration; t += Time.deltaTime)
        {
            transform.position += velocity * (1 - t / PopDuration) * Time.deltaTime;
            yield return null;
        }

        // Waits on the ground unless collected meanwhile (CoinPool.CollectAllCoin).
        while (!instantPickup && mState == CoinState.Dropped && Time.time - dropTime < pool.AutoCollectTime)
            yield return null;

        CollectCoin();

        var start = transform.position;
        for (float t = 0; t < FlyDuration; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, Singleton<CoinPool>.Instance.CoinUiPosition.position, t / FlyDuration);
            yield return null;
        }

        gameObject.SetActive(false);
        mState = CoinState.InPool;
    }
}
