/*
 * One leaderboard row. Both entry points feed SetData, which writes the rank, name and stat label,
 * and highlights the row when the ID equals the local Player.ID.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderBoardLine : MonoBehaviour {

    public GameObject HighLight;
    public Text Position;
    public Text Name;
    public Text Stage;
    public Image Avatar;

    public void SetDataForLeaderBoard(StandingData data, string statType = "مرحله ")
    {
        // StandingData fields map to avatar, name, stat, rank and ID, in that order.
        SetData(data.avat, data.name, data.stat, data.rank, data.id, statType);
    }

    public void SetPlayerData(int rank, int stat, string statType = "مرحله ")
    {
        SetData(Player.PlayerAvatar.ID, Player.Instance.UserName, stat, rank, Player.ID, statType);
    }

    public void SetData(int avatarID, string name, int stat, int rank, int playerID, string statType)
    {
        HighLight.SetActive(playerID == Player.ID);
        Position.text = rank.ToString();
        Name.text = name;
        // The label is statType followed directly by the number; the default prefix already ends
        // in a space.
        this.Stage.text = statType + stat;
        // Avatar is optional; rows without an image only get their texts.
        if (Avatar != null)
        {
            // An avatar ID not in the list leaves the sprite as it was.
            PlayerAvatar avatar = AvatarManager.Instance.Avatars.FirstOrDefault(ava => ava.ID == avatarID);
            if (avatar != null)
                Avatar.sprite = avatar.Image;
        }
    }

   
}
