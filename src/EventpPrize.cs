/*
 * Serializable data for one event prize rank, with its rewards and sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class EventpPrize {

    public string Rank;
    public PrizeType Type;
    public int Gem;
    public int PrestigPotion;
    public Sprite Image;

}
