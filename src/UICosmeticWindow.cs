using UnityEngine;

/// <summary>
/// One tab of the item shop: a card for each cosmetic of its type.
/// </summary>
public class UICosmeticWindow : MonoBehaviour
{
    public CosmeticType Type;
    public GameObject CardPrefab;
    public Transform Content;

    public void SetData()
    {
        foreach (Cosmetic cosmetic in Singleton<CosmeticManager>.Instance.GetCosmetics(Type))
        {
            GameObject card = Instantiate(CardPrefab, Content, false);
            card.GetComponent<UICosmeticCard>().AttachTo(cosmetic);
        }
    }
}
