/*
 * Shop card for a social network reward. It shows the gem reward, icon and button label; a click
 * opens the link and grants the gems only if the reward is unclaimed. The card then destroys
 * itself and narrows the shop container by the 140 units UIShopWindow added for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISocialCard : MonoBehaviour {

    public Text Title;
    public Image Icone;
    public Text ButtonText;

    SocialContent mSocialContent;
    public void SetData(SocialContent data)
    {
        mSocialContent = data;
        Title.text = data.GetReward().ToString()+" الماس";
        Icone.sprite = data.Icone;
        ButtonText.text = data.ButtonText;
    }

    public void ButtonClick()
    {
        Application.OpenURL(mSocialContent.Url);

        if (!mSocialContent.Claimed)
        {
            mSocialContent.Claim();
            Player.AddGem(Currency.GemSack(mSocialContent.GetReward()), transform);
            UIManager.ShowReward(RewardType.SuperGem, -1,Currency.GemSack( mSocialContent.GetReward()).ToString());
        }
        else
        {
            Dialog.Show(DialogType.Dialog, "شما قبلا جایزه این آیتم را دریافت کردهاید");
        }
        // GetComponentInParent starts at the card's parent itself, so this finds the container
        // that UIShopWindow widened.
        RectTransform pcRect = this.gameObject.transform.parent.gameObject.GetComponentInParent<RectTransform>();
        pcRect.sizeDelta -= new Vector2(140, 0);
        GameObject.Destroy(this.gameObject);
    }
}
