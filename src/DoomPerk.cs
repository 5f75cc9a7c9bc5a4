/// <summary>
/// Attacks the enemies by index, as the player, with damage equal to each one's HP, then posts a
/// red header alert; deactivation does nothing.
/// </summary>
public class DoomPerk : Perk 
{
    public DoomPerk() : base(Perks.Doom, 0) { }

    protected override sealed System.Collections.IEnumerator Activate()
    {
        Singleton<UIManager>.Instance.Transition.ShowDoomTransition();
        for (int i = 0, count = EnemyManager.Count; i < count; i++)
        {
            double damage = EnemyManager.GetEnemy(i).HP;
            var attack = Singleton<EnemyManager>.Instance.Attack(Singleton<Arash>.Instance, damage, TargetLimb.Max, EnemyManager.GetEnemy(i));
            Singleton<EnemyManager>.Instance.RegisterAttackHit(attack);
            // After a killing blow, the index and bound both drop by one, so the same slot is
            // checked again against a shorter count.
            if (attack.IsKillingBlow)
            {
                count--;
                i--;
            }
        }

        Singleton<GameManager>.Instance.ProcessHeaderAlert("تمام دشمنان این موج نابود شدند", UnityEngine.Color.red);
        // Ends the coroutine at once.
        yield break;
    }

    protected override  sealed void DeActivate()
    {

    }
}
