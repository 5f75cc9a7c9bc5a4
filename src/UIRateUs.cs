/*
 * Rate-us prompt. Either choice closes it and counts one more promotion window; rating also opens
 * the market page and marks the player as rated.
 */
using Dreams;
using UnityEngine;

public class UIRateUs : UIWindow {

    public void Rate()
    {
        MarketInfo.OpenRatingPage();
        Player.Rated = true;
        CloseWindow();
        Player.PromotionWindowCount++;
    }
    public void DontRate() {
       
        CloseWindow();
        Player.PromotionWindowCount++;
    }
}
