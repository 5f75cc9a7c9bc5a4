using UnityEngine;

/// <summary>
/// One backdrop of StageData.BackGroundsInOrder; BackImage is what the change transition shows.
/// </summary>
public class BackGround : MonoBehaviour
{
    public Sprite BackImage;
}
