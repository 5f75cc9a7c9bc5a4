/// <summary>
/// Lets an attacker report both its attack style and its attacker category.
/// </summary>
public interface IAttacker
{
    AttackType GetAttackType();
    AttackerType GetAttackerType();


}
