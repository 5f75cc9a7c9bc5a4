using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A shooter's arrows or bullets, kept as inactive children. Each shot flies from the pool's place
/// to the enemy's limb and, where it lands, hands its attack to EnemyManager.RegisterAttackHit.
/// </summary>
public class BulletPool : MonoBehaviour
{
    public GameObject Bullet;
    public int Count;
    /// <summary>
    /// Units per second
    /// </summary>
    public float Speed;

    private GameObject mPrefab;
    private List<GameObject> mBullets = new List<GameObject>();

    private void Start()
    {
        // Arash may have filled the pool with his cosmetic arrow already.
        if (mBullets.Count == 0)
            ClearBullet(Count, Bullet);
    }

    /// <summary>
    /// Replaces the bullets with count new ones made from prefab.
    /// </summary>
    public void ClearBullet(int count, GameObject prefab)
    {
        foreach (var bullet in mBullets)
            Destroy(bullet);
        mBullets.Clear();

        mPrefab = prefab;
        for (int i = 0; i < count; i++)
            mBullets.Add(NewBullet());
    }

    public void ShootOne(Attack attack)
    {
        var bullet = mBullets.Find(b => !b.activeSelf);
        // All bullets are in the air: the pool grows by one.
        if (bullet == null)
        {
            bullet = NewBullet();
            mBullets.Add(bullet);
        }

        StartCoroutine(Fly(bullet, attack));
    }

    private GameObject NewBullet()
    {
        var bullet = Instantiate(mPrefab);
        bullet.transform.parent = transform;
        bullet.SetActive(false);
        return bullet;
    }

    private IEnumerator Fly(GameObject bullet, Attack attack)
    {
        var parts = attack.Enemy.BodyParts;
        var target = (int)attack.Limb < parts.Length ? parts[(int)attack.Limb] : parts[0];

        bullet.transform.position = transform.position;
        bullet.SetActive(true);
        // The arrival is checked right after the move, before the enemy moves on, on the step itself:
        // read back through the turning pool, the bullet's place is never exactly the target's.
        while (true)
        {
            bullet.transform.LookAt(target.position);
            var step = Vector3.MoveTowards(bullet.transform.position, target.position, Speed * Time.deltaTime);
            bullet.transform.position = step;
            if (step == target.position)
                break;
            yield return null;
        }

        bullet.SetActive(false);
        Singleton<EnemyManager>.Instance.RegisterAttackHit(attack);
    }
}
