/*
 * Cosmetic shop window with one UICosmeticWindow per tab and a matching tab button. Its header
 * shows player name, avatar, level, damage, gems, tournament points and the summed percent of
 * unlocked cosmetics in the current tab. Opening the window turns off game touch input and turns
 * on the cosmetic camera; CloseItemShop reverses both and undoes previews. Tabs, TabsButton and
 * StatTitel share one tab index, and NewItem is indexed by tab index or cosmetic type, so these
 * arrays must line up.
 */
using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;

public class UIItemShop : UIWindow
{
    public Text LevelText;
    public Text DpsText;
    public Text Explain;
    public Text StatPercentText;
    public Text UserName;
    public Text GemCount;
    public Text TornomentCount;
    public UICosmeticWindow[] Tabs;
    public Text StatText;
    public Image Avatar;
    public GameObject[] TabsButton;
    public GameObject[] NewItem;
    public string[] StatTitel;

    private int mCurrentTabIndex = 0;

    private void Awake()
    {
        // Every tab starts hidden. StatText is left with the last title, but OnEnable corrects it
        // through TabClick.
        CloseAllTab();



        Player.Instance.OnPlayerInfoUpdated += () => UpdatePlayerInformation();

        GameManager.Instance.OnGemChanged += CreditChanged;
        GameManager.Instance.OnTournomentChanged += CreditChanged;
    }
    private void CreditChanged(Currency prevCredit, Currency newCredit)
    {
        UpdatePlayerInformation();
    }
    void UpdatePlayerInformation()
    {
        UserName.text = (Player.Instance.UserName).RtlFix();
        Avatar.sprite = Player.PlayerAvatar.Image;
    }
    void OnEnable()
    {
        InputManager.TouchEvents = false;
        UIManager.Instance.CosmeticCamera.enabled = true;
        TabClick(0);
        UpdatePlayerInformation();
        UpdateDisplayedInfo();
    }

    public void SetData()
    {
        // After this call, each cosmetic unlock refreshes the header and may light a tab's
        // new-item marker.
        CosmeticManager.Instance.OnUnlocked += UpdateDisplayedInfo;
        foreach (var tab in Tabs)
        {
            tab.SetData();
        }
    }

    public void TabClick(int index)
    {
        // Switching tabs hides the old tab and its button and undoes previews. Clicking the
        // current tab only re-shows it and replays the sound.
        if (mCurrentTabIndex != index)
        {
            Tabs[mCurrentTabIndex].gameObject.SetActive(false);
            TabsButton[mCurrentTabIndex].SetActive(false);
            CosmeticManager.Instance.UndoPreviews();
        }
        Tabs[index].gameObject.SetActive(true);
        TabsButton[index].SetActive(true);
        mCurrentTabIndex = index;
        UpdateDisplayedInfo();
        SoundManager.Instance.PlayItemSound(0);
        // Tab 0 never clears its new-item marker here.
        if(mCurrentTabIndex != 0)
            NewItem[mCurrentTabIndex].SetActive(false);
    }
    public void UserNameChange()
    {
        UIManager.Instance.UserNameChange.OpenWindow();
    }

    public void PlayerIconeChange()
    {
        // NewItem slot 6 is the marker cleared when the avatar window opens.
        NewItem[6].SetActive(false);
        UIManager.Instance.AvatarWindow.OpenWindow();
    }

    public void CloseItemShop()
    {
        UIManager.Instance.CosmeticCamera.enabled = false;
        CloseWindow();
        CosmeticManager.Instance.UndoPreviews();
        InputManager.TouchEvents = true;
    }

    void CloseAllTab()
    {
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].gameObject.SetActive(false);
            TabsButton[i].SetActive(false);
            StatText.text = StatTitel[i];
        }
    }

    void UpdateDisplayedInfo(Cosmetic cosmetics=null)
    {
        if (cosmetics != null)
        {
            // Only unlocks whose condition is PrestigeCount or StageLevel set a marker, indexed by
            // the cosmetic's Type cast to int.
            if(cosmetics.ConditionType == ConditionType.PrestigeCount || cosmetics.ConditionType == ConditionType.StageLevel)
                NewItem[(int)cosmetics.Type].SetActive(true);
        }

        LevelText.text = Arash.Instance.Level.ToString();
        DpsText.text = Number.ToString(Arash.Instance.Damage);
        StatText.text = StatTitel[mCurrentTabIndex];


        TornomentCount.text = Player.TournomentPoint.TournamentPoint.ToString();
        GemCount.text = Player.Gems.Gems.ToString();
        float percentSum = 0;
        // Sums the percent of unlocked cosmetics of the current tab's type; unlocked items at 5
        // and 10 show "15%".
        foreach (Cosmetic cosmetic in CosmeticManager.Instance.GetCosmetics(Tabs[mCurrentTabIndex].Type))
        {
            if (cosmetic.IsUnlocked)
                percentSum += cosmetic.Percent;
        }
        StatPercentText.text = percentSum + "%";
    }
}
