using System;

/// <summary>
/// Marks what kind of hit an attack is. Headshot and KillingBlow are set by EnemyManager,
/// Critical by Arash.
/// </summary>
[Flags]
public enum AttackFlag
{
    Headshot = 1,
    Critical = 2,
    KillingBlow = 4
}

/// <summary>
/// One hit from an attacker on an enemy. EnemyManager creates it, reserves its damage on the
/// enemy, and applies it when it lands (RegisterAttackHit).
/// </summary>
public class Attack
{
    private Enemy mEnemy;
    private double mRequestedDamage;
    private double mActualDamage;
    private TargetLimb mLimb;
    private AttackerType mAttackerType;
    private AttackFlag mFlags;
    private bool mCancelled;

    public Attack(IAttacker attacker, Enemy enemy, double requestedDamage, double actualDamage, TargetLimb limb)
    {
        mEnemy = enemy;
        mRequestedDamage = requestedDamage;
        mActualDamage = actualDamage;
        mLimb = limb;
        // The fake attack has no attacker and reads as Arash's, the first member.
        mAttackerType = attacker == null ? AttackerType.Arash : attacker.GetAttackerType();
    }

    /// <summary>
    /// A new attack with no attacker and no enemy, so it is not valid. Callers use it as "no
    /// attack yet" and read its Enemy as null.
    /// </summary>
    public static Attack Fake
    {
        get { return new Attack(null, null, 0, 0, TargetLimb.Max); }
    }

    /// <summary>
    /// An attack is valid when it has an enemy to land on.
    /// </summary>
    public bool Valid { get { return mEnemy != null; } }

    public Enemy Enemy { get { return mEnemy; } }

    /// <summary>
    /// The damage the attacker asked for; the floating number shows this.
    /// </summary>
    public double RequestedDamage { get { return mRequestedDamage; } }

    /// <summary>
    /// The damage applied to the enemy, capped by what is left of it.
    /// </summary>
    public double ActualDamage { get { return mActualDamage; } }

    public TargetLimb Limb { get { return mLimb; } }

    public AttackerType AttackerType { get { return mAttackerType; } }

    public bool IsHeadShot { get { return (mFlags & AttackFlag.Headshot) != 0; } }

    public bool IsCritical { get { return (mFlags & AttackFlag.Critical) != 0; } }

    public bool IsKillingBlow { get { return (mFlags & AttackFlag.KillingBlow) != 0; } }

    public bool Cancelled { get { return mCancelled; } }

    public void AddFlag(AttackFlag flag)
    {
        mFlags |= flag;
    }

    /// <summary>
    /// A cancelled attack still lands, but EnemyManager drops it without damage.
    /// </summary>
    public void Cancel()
    {
        mCancelled = true;
    }
}
