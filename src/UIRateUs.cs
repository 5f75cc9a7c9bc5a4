using Dreams;
using UnityEngine;

public class UIRateUs : UIWindow {

    public void Rate()
    {
        MarketInfo.OpenRatingPage();
        Player.Rated = true;
        CloseWindow();
        Player.PromoionWindowCount++;
    }
    public void DontRate() {
       
        CloseWindow();
        Player.PromoionWindowCount++;
    }
}
