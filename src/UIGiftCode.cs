using System.Collections.Generic;
using System.Net;
using Dreams;
using UnityEngine;

/// <summary>
/// Redeems a gift code with the server; the server answers with the gift's contents, which are
/// given to the player.
/// </summary>
public class UIGiftCode : MonoBehaviour
{
    public void Gift(string code)
    {
        var loadingId = Loading.Start("در حال اتصال به سرور");
        var data = new Dictionary<string, object>();
        data["player_id"] = Player.ID;
        data["code"] = code;
        Net.Post(GameServices.Gift, JSON.ToJson(data), (Response response) =>
        {
            Loading.Stop(loadingId);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                new RewardGift(response.GetDecodedResponse()).Claim(transform);
            }
            else if (response.StatusCode == 0)
            {
                Dialog.Show(DialogType.Dialog, "برای دریافت هدیه باید به اینترنت متصل باشید");
            }
            else
            {
                Dialog.Show(DialogType.Dialog, "این کد هدیه معتبر نیست یا قبلا استفاده شده است");
            }
        });
    }
}
