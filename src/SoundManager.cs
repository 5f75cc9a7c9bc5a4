/*
 * Plays UI, coin, enemy, door and spell sounds through a few shared AudioSources. PlayOneShot lets
 * clips on the same source overlap instead of cutting each other off.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager> {

    [Header("UI")]
    public AudioSource ArashDLGSource;
    /// <summary>
    /// Sources group the sounds. UIAudioSource plays window, tab, unlock, upgrade, item and
    /// artifact clips; CoinAudioSource plays coin and gem clips; EnemyAudioSource and
    /// DoorAudioSource play combat clips.
    /// </summary>
    public AudioSource UIAudioSource;
    public AudioSource CoinAudioSource;
    public AudioSource EnemyAudioSource;


    public AudioSource DoorAudioSource;

    public AudioClip CloseWindow;
    public AudioClip OpenWindow;
    public AudioClip TabSelect;
    public AudioClip CoinDrop;
    public AudioClip CoinCollect;
    public AudioClip GemSound;
    public AudioClip NewArtifact;
    public AudioClip Unlock;
    public AudioClip UpgradeHero;

    public AudioClip[] ItemShopSound;
    public AudioClip[] BoosAudios;

    [Header ("In Game")]
    public AudioClip DoorAttack;

    public AudioClip[] EnemyHitEffect;
    public AudioClip[] EnemyDieEffect;
    public AudioClip[] EnemyAttackEffect;

    public AudioClip[] ArashSpellEffect;


    /// <summary>
    /// Plays the ArashSpellEffect clip at the given index through ArashDLGSource. The index must
    /// lie within that array.
    /// </summary>
    public void PlayArashDLG(int ArashSpellIndex)
    {
        ArashDLGSource.PlayOneShot(ArashSpellEffect[ArashSpellIndex]);
    }

    public void PlayEnemyAttack()
    {
        // Random.Range with integers excludes the upper bound, so any index of EnemyAttackEffect
        // can be chosen. The array must not be empty.
        EnemyAudioSource.PlayOneShot(EnemyAttackEffect[Random.Range(0, EnemyAttackEffect.Length)]);
    }

    public void PlayOpenWindow()
    {
        UIAudioSource.PlayOneShot(OpenWindow);
    }
    public void PlayCloseWindow()
    {
        UIAudioSource.PlayOneShot(CloseWindow);
    }

    public void PlayChangeTab()
    {
        UIAudioSource.PlayOneShot(TabSelect);
    }

    public void PlayGemCollect()
    {
        CoinAudioSource.PlayOneShot(GemSound);
    }

    public void PlayCoinCollect()
    {
        CoinAudioSource.PlayOneShot(CoinCollect);
    }

    public void PlayCoinDropAudio()
    {
        CoinAudioSource.PlayOneShot(CoinDrop);
    }

    public void PlayUnlock()
    {
        UIAudioSource.PlayOneShot(Unlock);
    }

    public void PlayUpgrade()
    {
        UIAudioSource.PlayOneShot(UpgradeHero);
    }

    /// <summary>
    /// Index must be valid for ItemShopSound.
    /// </summary>
    public void PlayItemSound(int Index)
    {
        UIAudioSource.PlayOneShot(ItemShopSound[Index]);
    }

    public void PlayNewArtifact()
    {
        UIAudioSource.PlayOneShot(NewArtifact);
    }

    public void PlayDoorAttack()
    {
        DoorAudioSource.PlayOneShot(DoorAttack);
    }



}
