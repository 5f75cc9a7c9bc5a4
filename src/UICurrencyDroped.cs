using System.Collections;
using UnityEngine;

/// <summary>
/// Shows gems and relics dropping where they were won; the amount reaches the balance when the
/// drop is collected.
/// </summary>
public class UICurrencyDroped : Singleton<UICurrencyDroped>
{
    public GameObject GemIcon;
    public GameObject RelicIcon;
    public float ShowTime = 1f;

    public void DropGem(Transform dropPosition, Currency worth)
    {
        StartCoroutine(Drop(GemIcon, dropPosition, worth));
    }

    public void DropRelic(Transform dropPosition, Currency worth)
    {
        StartCoroutine(Drop(RelicIcon, dropPosition, worth));
    }

    /// <summary>
    /// Each drop gets its own copy of the icon, at the given place or, without one, at this
    /// object's.
    /// </summary>
    IEnumerator Drop(GameObject icon, Transform dropPosition, Currency worth)
    {
        GameObject drop = Instantiate(icon, transform, false);
        if (dropPosition != null)
            drop.transform.position = dropPosition.position;
        drop.SetActive(true);

        yield return new WaitForSeconds(ShowTime);

        Destroy(drop);
        if (worth.Type == CurrencyType.Gem)
            Singleton<SoundManager>.Instance.PlayGemCollect();
        Player.AddCredit(worth);
    }
}
