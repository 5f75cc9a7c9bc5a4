/*
 * Describes one in-app gem offer, serializable so Unity can store its fields.
 */
using UnityEngine;

using System;


[Serializable]
public class IAPContent
{
    public string Title;
    public int GemAmount;
    public int Cost;
    public int ExtraPrecent;
    public Sprite Icone;
    public bool Shiney;
    public int AavatarGift;
    public EventScoreForActvity EvenScoreType;
    /// <summary>
    /// New offers start enabled unless cleared.
    /// </summary>
    public bool active = true;
}
