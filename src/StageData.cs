using UnityEngine;
/// <summary>
/// "Contains the GameObject of enemy that should be used as boss
/// </summary>
public class StageData : MonoBehaviour
{
    /// <summary>
    /// GameManager.Instance must already exist when this prefab wakes, since Awake registers this
    /// component on it.
    /// </summary>
    public GameObject GoldenCart;
    public   GameObject[] DefaultUnlockedEnemies;
    public GameObject[] BigBossOrder;
    public GameObject[] BackGroundsInOrder;

    //called at the begining
    private void Awake()
    {
        //this script on Prefab StageData set it for GameMaster this independent Game Object with start function for itself
        GameManager.Instance.StageData = this;
    }
}
