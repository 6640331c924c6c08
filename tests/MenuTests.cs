/*
 * Loads the Menu with chosen saved values and checks what it shows and saves: counters, the
 * reward-ad chain and its timers, the shop, skins, sound, language, the rate link and the two
 * start buttons. Saved values go through PlayerPrefs before Load. Timestamps are written as
 * DateTime.ToBinary strings of moments in the past. Button state is read with Pressable and label
 * text with Shown, where null means the label is hidden.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing.Extension;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Produces the timestamp string for a moment the given number of seconds ago.
    /// </summary>
    static string Ago(double seconds) => DateTime.Now.AddSeconds(-seconds).ToBinary().ToString();

    [Fact]
    public void MenuShowsWhatWasSaved()
    {
        PlayerPrefs.SetInt("StarsOne", 12);
        PlayerPrefs.SetInt("BestScore", 30);
        PlayerPrefs.SetInt("CountBoostTime", 1);
        PlayerPrefs.SetInt("CountBoostEnergy", 2);
        PlayerPrefs.SetInt("CountBoostRocket", 3);
        PlayerPrefs.SetInt("NumRek", 1);
        PlayerPrefs.SetInt("StartBoostStar", 1);
        // Puts the ad wait 200.5 seconds into a ten-minute wait. 600 − 200.5 = 399.5 seconds left,
        // shown as 6:39.
        PlayerPrefs.SetString("sysString2", Ago(200.5));
        Load("Menu");

        Assert.Equal(new[] { "12", "30", "1", "2", "3" }, new[] { Shown("Stars"), Shown("BestScore"), Shown("TimeBoosts"), Shown("EnergyBoosts"), Shown("RocketBoosts") });
        // The reward sprite is numbered NumRek + 1, so NumRek 1 gives "rek2".
        Assert.Equal("rek2", Sprite("Reward"));
        Assert.Equal("6:39", Shown("WaitTimer"));
        Assert.Null(Shown("RewardTimer"));
        Assert.Equal("sound_on", Sprite("Sound"));
        Assert.Equal("PLAY", Shown("PlayLabel"));
        Assert.Equal("logo_en", Sprite("Logo"));
        // Without AllSkins, skins cannot be chosen, and both ways to buy them are offered.
        Assert.False(Pressable("Skin1"));
        Assert.True(Pressable("BuySkinsStars") && Pressable("BuySkinsStore") && Shown("SkinsOffer") != null);
    }

    [Fact]
    public void RussianSystemGetsRussianLabelsInMenuAndGame()
    {
        var culture = CultureInfo.CurrentUICulture;
        // Switches the UI culture for this test and restores it in finally, so later tests keep
        // theirs.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            Load("Menu");
            Assert.Equal("ИГРАТЬ", Shown("PlayLabel"));
            Assert.Equal("logo_ru", Sprite("Logo"));
            Click("Play");
            Assert.Equal("УРОВЕНЬ 1", Shown("Level"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void ShopSellsBoostsForStarsAndOnlyWithEnough()
    {
        PlayerPrefs.SetInt("StarsOne", 11);
        Load("Menu");
        // The buy buttons only work once the shop is open.
        Assert.False(Pressable("BuyEnergy"));
        Click("Shop");
        Click("BuyEnergy");
        // Energy costs 5: 11 − 5 = 6.
        Assert.Equal(("6", "1"), (Shown("Stars"), Shown("EnergyBoosts")));
        Click("BuyTime");
        Click("BuyRocket");
        // Time and rocket together cost the remaining 6.
        Assert.Equal(("0", "1", "1"), (Shown("Stars"), Shown("TimeBoosts"), Shown("RocketBoosts")));
        Click("BuyTime");
        // With 0 stars, a second time purchase changes nothing.
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("StarsOne"), PlayerPrefs.GetInt("CountBoostTime")));
        Click("CloseShop");
        Assert.False(Pressable("BuyEnergy"));

        Click("Play");
        // Purchases are saved, so the Game scene shows the same counts.
        Assert.Equal(("1", "1", "1"), (Shown("TimeBoosts"), Shown("EnergyBoosts"), Shown("RocketBoosts")));
    }

    [Fact]
    public void AllSkinsCostFiveHundredStars()
    {
        PlayerPrefs.SetInt("StarsOne", 499);
        Load("Menu");
        Click("BuySkinsStars");
        // At 499 stars the purchase does nothing. At 520 it costs 500, leaves 20 and saves
        // AllSkins as 1.
        Assert.Equal(("499", false), (Shown("Stars"), Pressable("Skin1")));

        PlayerPrefs.SetInt("StarsOne", 520);
        Click("BuySkinsStars");
        Assert.Equal(("20", true, 1), (Shown("Stars"), Pressable("Skin1"), PlayerPrefs.GetInt("AllSkins")));
    }

    [Fact]
    public void StoreUnlocksSkinsOnlyWhenPaid()
    {
        Load("Menu");
        Click("BuySkinsStore");
        Assert.Equal((0, false), (PlayerPrefs.GetInt("AllSkins"), Pressable("Skin1")));

        // The base constructor makes the store refuse payment. Only after this does the store
        // purchase unlock skins and hide both offers.
        Store.AnswerPaid(true);
        Click("BuySkinsStore");
        Assert.Equal((1, true), (PlayerPrefs.GetInt("AllSkins"), Pressable("Skin1")));
        Assert.False(Pressable("BuySkinsStars") || Pressable("BuySkinsStore") || Shown("SkinsOffer") != null);

        Load("Menu");
        // Unlocked skins persist after the Menu is reloaded.
        Assert.True(Pressable("Skin3") && !Pressable("BuySkinsStore"));
    }

    [Fact]
    public void ChosenSkinMovesTheCheckAndDressesTheBags()
    {
        Load("Menu");
        // Calls Program.Click directly because the Click helper asserts success. The locked skin
        // must refuse the press.
        Assert.False(Program.Click("Skin2"));

        PlayerPrefs.SetInt("AllSkins", 1);
        Load("Menu");
        Click("Skin2");
        // Choosing skin 2 moves the check mark and saves the choice, which reloads with the Menu
        // and gives the Game scene's bag sprites the 2 suffix.
        Assert.Equal((false, true, 2), (Named("Check0").GetComponent<UnityEngine.UI.Image>().enabled, Named("Check2").GetComponent<UnityEngine.UI.Image>().enabled, PlayerPrefs.GetInt("NumSelectSkin")));

        Load("Menu");
        Assert.Equal((false, true), (Named("Check0").GetComponent<UnityEngine.UI.Image>().enabled, Named("Check2").GetComponent<UnityEngine.UI.Image>().enabled));
        Click("Play");
        Assert.Equal(("bag_back2", "bag_front2"), (Named("Bag").GetComponent<SpriteRenderer>().sprite.name, Named("BagFront").GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void SoundTurnsOffAndOn()
    {
        Load("Menu");
        Click("Sound");
        Assert.Equal((0f, "sound_off"), (AudioListener.volume, Sprite("Sound")));
        // With sound off, starting a game logs no sound.
        Assert.DoesNotContain("sound:", Output(() => Click("Play")));
        Load("Menu");
        // The Menu reloads with sound still off, so one press turns it back on.
        Click("Sound");
        Assert.Equal((1f, "sound_on"), (AudioListener.volume, Sprite("Sound")));
    }

    [Fact]
    public void LinkOpensItsAddress()
    {
        Load("Menu");
        // Pressing Rate logs the link it opens.
        Assert.Contains("open URL: https://example.com/rate-ice-cubes", Output(() => Click("Rate")));
    }

    [Fact]
    public void RewardChainStepsThroughTheAdsIntoTheCooldown()
    {
        Load("Menu");
        Assert.Contains("ad: rewarded video shown", Output(() => Click("Reward")));
        // Each ad raises NumRek by one. The first also sets StartBoostStar and starts the
        // ten-minute wait, shown as 9:59.
        Assert.Equal((1, 1, "rek2", "9:59"), (PlayerPrefs.GetInt("NumRek"), PlayerPrefs.GetInt("StartBoostStar"), Sprite("Reward"), Shown("WaitTimer")));
        Click("Reward");
        Assert.Equal((2, 1, "rek3", "9:59"), (PlayerPrefs.GetInt("NumRek"), PlayerPrefs.GetInt("StartBoostStar"), Sprite("Reward"), Shown("WaitTimer")));

        Click("Reward");
        // The third ad ends the wait and starts an eight-hour cooldown, shown as 7:59:59.
        Assert.Equal((3, "rek4", "7:59:59"), (PlayerPrefs.GetInt("NumRek"), Sprite("Reward"), Shown("RewardTimer")));
        Assert.Null(Shown("WaitTimer"));

        // During the cooldown, pressing Reward shows no ad.
        Assert.DoesNotContain("ad:", Output(() => Click("Reward")));
        Assert.Equal((3, "rek4"), (PlayerPrefs.GetInt("NumRek"), Sprite("Reward")));
    }

    [Fact]
    public void TenMinuteWaitEndsInTheCooldownAndEightHoursResetIt()
    {
        PlayerPrefs.SetInt("NumRek", 1);
        PlayerPrefs.SetInt("StartBoostStar", 1);
        // 599.5 seconds into the wait leaves under a second. On load the wait ends in the
        // cooldown, with NumRek 3 and StartBoostStar cleared.
        PlayerPrefs.SetString("sysString2", Ago(599.5));
        Load("Menu");
        Assert.Equal((3, 0, "rek4", "7:59:59"), (PlayerPrefs.GetInt("NumRek"), PlayerPrefs.GetInt("StartBoostStar"), Sprite("Reward"), Shown("RewardTimer")));
        Assert.Null(Shown("WaitTimer"));

        // Eight hours and one second after "sysString", the chain resets to NumRek 0 and "rek1".
        PlayerPrefs.SetString("sysString", Ago(8 * 3600 + 1));
        Load("Menu");
        Assert.Equal((0, "rek1"), (PlayerPrefs.GetInt("NumRek"), Sprite("Reward")));
        Assert.Null(Shown("RewardTimer"));

        PlayerPrefs.SetInt("NumRek", 1);
        PlayerPrefs.SetInt("StartBoostStar", 1);
        // A wait that started 65 and a half minutes ago also lands in the cooldown.
        PlayerPrefs.SetString("sysString2", Ago(65 * 60 + 30));
        Load("Menu");
        Assert.Equal((3, 0), (PlayerPrefs.GetInt("NumRek"), PlayerPrefs.GetInt("StartBoostStar")));
    }

    [Fact]
    public void PlayAndFreeLoadTheGameInTheirModes()
    {
        Load("Menu");
        // Play hides the banner and starts the game with FreeMode 0, while Free starts it with
        // FreeMode 1.
        Assert.Contains("ad: banner hidden", Output(() => Click("Play")));
        Assert.Equal(("Game", 0), (Engine.sceneName, Find<CameraController>().FreeMode));

        Load("Menu");
        Click("Free");
        Assert.Equal(("Game", 1), (Engine.sceneName, Find<CameraController>().FreeMode));
    }
}
