// The "Menu" and "Game" scenes as Unity's scene files would build them: the game's scripts with
// their fields wired as the inspector would, buttons wired to the scripts' public methods, and
// placeholder art. The screen is 540 x 960 pixels over a camera view 10 units high.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder creates every object and sets every script field before the frame that loads the
/// scene runs Awake and Start, so those methods already see the wiring.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Must run before the first frame that loads a scene, because Engine.Load looks the name up in
    /// this dictionary and throws KeyNotFoundException for a name that is not registered.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Menu"] = BuildMenu;
        Engine.scenes["Game"] = BuildGame;
    }

    /// <summary>
    /// The position given is a world position; Transform keeps no local position, so moving a
    /// parent later leaves its children in place. UI objects all stay at 0, 0; positions matter
    /// only for colliders, spawn points and end points.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent?.transform;
        obj.transform.position = new Vector3(x, y);
        return obj;
    }

    static Text Label(string name, GameObject parent, string english = null, string russian = null)
    {
        // A label starts with empty text, which Print leaves out; only a label given English text
        // gets a LanguageText holding both strings.
        var label = Obj(name, parent).AddComponent<Text>();
        if (english != null)
        {
            var language = label.gameObject.AddComponent<LanguageText>();
            language.TextENG = english;
            language.TextRUS = russian;
        }
        return label;
    }

    /// <summary>
    /// A button gets an Image only when a sprite name is given, so GetComponent&lt;Image&gt; on a
    /// button built without one returns null.
    /// </summary>
    static Button Btn(string name, GameObject parent, Action onClick, string sprite = null)
    {
        var obj = Obj(name, parent);
        if (sprite != null)
            obj.AddComponent<Image>().sprite = new Sprite(sprite);
        var button = obj.AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }

    /// <summary>
    /// Names are numbered from 0: Sprites("bag_front", 4) gives bag_front0 to bag_front3.
    /// </summary>
    static Sprite[] Sprites(string name, int count = 10) =>
        Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();

    static void BuildMenu()
    {
        var music = Obj("Music", tag: "Music");
        music.AddComponent<AudioSource>().clip = new AudioClip("music");
        music.AddComponent<DontDestroy>();

        var canvas = Obj("Canvas");
        // All of Menu's fields are set below, before any of its messages run.
        var menu = canvas.AddComponent<Menu>();
        var logo = Obj("Logo", canvas);
        logo.AddComponent<Image>();
        var logoLanguage = logo.AddComponent<LanguageSprite>();
        logoLanguage.SprireENG = new Sprite("logo_en");
        logoLanguage.SpriteRUS = new Sprite("logo_ru");
        Label("PlayLabel", canvas, "PLAY", "ИГРАТЬ");
        Btn("Play", canvas, () => menu.OnStartGame(0));
        Btn("Free", canvas, () => menu.OnStartGame(1));
        menu.TextStars = Label("Stars", canvas);
        menu.TextScoreBest = Label("BestScore", canvas);
        menu.TextTimeBoost = Label("TimeBoosts", canvas);
        menu.TextEnergyBoost = Label("EnergyBoosts", canvas);
        menu.TextRocketBoost = Label("RocketBoosts", canvas);

        menu.SpriteRekOne = new Sprite("rek1");
        menu.SpriteRek2 = new Sprite("rek2");
        menu.SpriteRek3 = new Sprite("rek3");
        menu.SpriteRek4 = new Sprite("rek4");
        menu.SpriteRekReload = new Sprite("rek_reload");
        menu.ImageButRek = Btn("Reward", canvas, menu.OnReward, "rek1").GetComponent<Image>();
        menu.TextTime = Label("RewardTimer", canvas);
        menu.TextTime10Min = Label("WaitTimer", canvas);
        // Disabled from the start, so Print hides it whatever text it holds.
        menu.TextTime10Min.enabled = false;

        menu.SpriteSoundEnable = new Sprite("sound_on");
        menu.SpriteSoundDisable = new Sprite("sound_off");
        menu.ImageSound = Btn("Sound", canvas, menu.OnSound, "sound_on").GetComponent<Image>();
        Btn("Rate", canvas, () => menu.OnOpenURL("https://example.com/rate-ice-cubes"));

        Btn("Shop", canvas, () => menu.OpenShop(0));
        menu.ParentShop = Obj("ShopPanel", canvas);
        // Inactive, so the title and the four buttons below are hidden from FindObjectsOfType, and
        // their clicks are refused until the panel is activated.
        menu.ParentShop.SetActive(false);
        Label("ShopTitle", menu.ParentShop, "SHOP", "МАГАЗИН");
        Btn("BuyEnergy", menu.ParentShop, () => menu.OnSelectShop(2));
        Btn("BuyTime", menu.ParentShop, () => menu.OnSelectShop(3));
        Btn("BuyRocket", menu.ParentShop, () => menu.OnSelectShop(4));
        Btn("CloseShop", menu.ParentShop, () => menu.OpenShop(1));

        var purchaseManager = canvas.AddComponent<PurchaseManager>();
        canvas.AddComponent<GamePurchase>()._Menu = menu;
        menu.ObjectBut1 = Btn("BuySkinsStars", canvas, menu.BuySkinsStars).gameObject;
        // The id must match the one PurchaseManager registers in Awake, or the store does not find
        // the product.
        menu.ObjectBut2 = Btn("BuySkinsStore", canvas, () => purchaseManager.BuyNonConsumable("AllSkins")).gameObject;
        menu.ObjectBut3 = Label("SkinsOffer", canvas, "ALL SKINS: 500 STARS", "ВСЕ СКИНЫ: 500 ЗВЁЗД").gameObject;
        menu.ObjectsButSkin = new GameObject[4];
        for (int i = 0; i < menu.ObjectsButSkin.Length; i++)
        {
            // Each handler captures its own copy; a handler capturing i would see the value left
            // after the loop, 4, on every button.
            int skin = i;
            var button = Btn("Skin" + i, canvas, () => menu.OnSelectSkin(skin));
            var setSkin = button.gameObject.AddComponent<ButtonSetSkin>();
            setSkin.Number = i;
            // ButtonSetSkin's Start enables this check only on the button whose Number equals the
            // saved NumSelectSkin.
            setSkin.ImageCheck = Obj("Check" + i, button.gameObject).AddComponent<Image>();
            setSkin.ImageCheck.sprite = new Sprite("check");
            menu.ObjectsButSkin[i] = button.gameObject;
        }
    }

    /// <summary>
    /// A template under the inactive Prefabs holder, so it gets no messages and no triggers itself;
    /// a copy made by Instantiate has no parent and is active. The tag also serves as the name.
    /// </summary>
    static GameObject Cube(string tag, GameObject prefabs, GameObject particles, GameObject bag)
    {
        var cube = Obj(tag, prefabs, tag: tag);
        cube.AddComponent<AudioSource>();
        cube.AddComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
        var iceCube = cube.AddComponent<IceCube>();
        iceCube.RenderIce = cube.AddComponent<SpriteRenderer>();
        // Both renderers sit on one object, so GetComponent<SpriteRenderer> returns the ice one,
        // which was added first; the toy one starts hidden.
        iceCube.RenderIgrush = cube.AddComponent<SpriteRenderer>();
        iceCube.RenderIgrush.enabled = false;
        // The particles are a separate object, not a component of the cube, so every copied cube
        // still points at this one shared template.
        iceCube.prefabParticlesIce = particles;
        iceCube.speedRotate = 10;
        // The bag's position is copied here as a value: 0, -4.4, about pixel 270, 58.
        iceCube.EndPos = bag.transform.position;
        iceCube.Clips = new[] { new AudioClip("ice_break1"), new AudioClip("ice_break2") };
        iceCube.clip2 = new AudioClip("gift");
        return cube;
    }

    static void BuildGame()
    {
        // Tagged MainCamera so Camera.main finds it; at 0, 0 with size 5, the view spans y -5 to 5
        // over 960 pixels, which is 96 pixels per unit, and x from about -2.81 to 2.81.
        var camera = Obj("Main Camera", tag: "MainCamera");
        var game = camera.AddComponent<CameraController>();
        game._Camera = camera.AddComponent<Camera>();
        game._AudioSource = camera.AddComponent<AudioSource>();
        game._AudioSource2 = camera.AddComponent<AudioSource>();
        game.clipOver = new AudioClip("game_over");
        game.ClipNewLevel = new AudioClip("new_level");
        game.SpritesIce = Sprites("ice");
        game.SpritesIgrush = Sprites("toy");
        game.SpriteIceSphere = Sprites("ice_sphere");
        game.SpritesIgrushSphere = Sprites("sphere_toy");
        game.LevelNum = 1;
        game.MaxRand = 3;
        game.MaxSpeed = 1;
        game.MaxSpeed2 = 1;
        game.MaxTimeSpawn = 1.5f;
        game.MaxTimeSpawn2 = 1;
        // Six points 0.92 apart, from x -2.3 to 2.3, at y 5.5, which is above the top edge at y 5:
        // pixel y 1008.
        game.PosSpawns = Enumerable.Range(0, 6).Select(i => Obj("Spawn" + i, null, -2.3f + 0.92f * i, 5.5f).transform).ToArray();

        var bag = Obj("Bag", null, 0, -4.4f, "Shapka");
        bag.AddComponent<Collider2D>().size = new Vector2(1.4f, 1);
        game.RenderSpriteBag1 = bag.AddComponent<SpriteRenderer>();
        game.RenderSpriteBag2 = Obj("BagFront", bag).AddComponent<SpriteRenderer>();
        game.Bags1 = Sprites("bag_front", 4);
        game.Bags2 = Sprites("bag_back", 4);
        // Near the top left corner: world -2.72, 4.6 is about pixel 9, 922.
        var counter = Obj("StarCounter", null, -2.72f, 4.6f, "Zvezd");
        counter.AddComponent<Collider2D>().size = new Vector2(0.2f, 0.6f);
        // An 8 by 1 box whose top edge lies at y -5, the bottom edge of the view; the overlap test
        // is strict, so a 0.8 cube touches it only once its centre is below -4.6.
        Obj("Gran", null, 0, -5.5f, "Gran").AddComponent<Collider2D>().size = new Vector2(8, 1);

        var prefabs = Obj("Prefabs");
        // Set inactive before the children are added; each child stays active itself but is
        // inactive in the hierarchy.
        prefabs.SetActive(false);
        var particles = Obj("IceParticles", prefabs);
        particles.AddComponent<ThisDestroy>().tmDest = 1;
        game.PrefabIceCube = Cube("IceCube", prefabs, particles, bag);
        game.PrefabIceCubeSwipe = Cube("IceCubeSwipe", prefabs, particles, bag);
        game.PrefabTrail = Obj("Trail", prefabs);
        game.PrefabStar = Obj("Star", prefabs, tag: "Star");
        game.PrefabStar.AddComponent<AudioSource>();
        game.PrefabStar.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
        var star = game.PrefabStar.AddComponent<Star>();
        star.RenderSprite = game.PrefabStar.AddComponent<SpriteRenderer>();
        star.sprites = Sprites("star");
        star.speedRotate = 10;
        star.EndPos = counter.transform.position;
        star.Clips = new[] { new AudioClip("star_tap") };
        star.clip2 = new AudioClip("star_counted");

        var canvas = Obj("Canvas");
        // With the Animator here, once an int parameter is set to a value other than 0, the state
        // reads Exit after 2 seconds of scaled time, which is 100 frames of 0.02.
        game._AnimatorLevel = canvas.AddComponent<Animator>();
        game._AnimatorLevel.length = 2;
        game._AnimatorLevel.endTag = "Exit";
        game.TextLevel = Label("Level", canvas);
        game.TextCount = Label("Count", canvas);
        game.TextScore = Label("Score", canvas);
        game.TextTime = Label("Time", canvas);
        game.TextStars = Label("Stars", canvas);
        // OnSelectButton gets 0 to 4: Pause 0, Resume 1, both restart buttons 2, both menu buttons
        // 3, Continue 4.
        Btn("Pause", canvas, () => game.OnSelectButton(0));
        game.ImageTimeBoost = Btn("BoostTime", canvas, () => game.OnTypBoost(0), "boost_time").GetComponent<Image>();
        game.ImageEnergyBoost = Btn("BoostEnergy", canvas, () => game.OnTypBoost(1), "boost_energy").GetComponent<Image>();
        game.ImageRocketBoost = Btn("BoostRocket", canvas, () => game.OnTypBoost(2), "boost_rocket").GetComponent<Image>();
        game.TextBoostTime = Label("TimeBoosts", canvas);
        game.TextBoostEnergy = Label("EnergyBoosts", canvas);
        game.TextBoostRocket = Label("RocketBoosts", canvas);
        game.TextKDTimeBoost = Label("TimeCooldown", canvas);
        game.TextKDEnergyBoost = Label("EnergyCooldown", canvas);
        game.TextKDRocketBoost = Label("RocketCooldown", canvas);
        game.TextKDTimeBoost.enabled = game.TextKDEnergyBoost.enabled = game.TextKDRocketBoost.enabled = false;

        game.PauseGame = Obj("PausePanel", canvas);
        // Inactive, so Resume, Restart and Menu can be clicked only after a script activates the
        // panel.
        game.PauseGame.SetActive(false);
        Btn("Resume", game.PauseGame, () => game.OnSelectButton(1));
        Btn("Restart", game.PauseGame, () => game.OnSelectButton(2));
        Btn("Menu", game.PauseGame, () => game.OnSelectButton(3));

        // The game-over panel waits off screen in Unity; its texts are empty until the game ends.
        game.GameOver = Obj("GameOverPanel", canvas);
        // The panel itself stays active, so its three buttons are listed and can be clicked by
        // name from the start; its animator reads Shown 1 second, 50 frames, after a parameter is
        // set to a value other than 0.
        game._AnimatorOver = game.GameOver.AddComponent<Animator>();
        game._AnimatorOver.length = 1;
        game._AnimatorOver.endTag = "Shown";
        game.TextScoreOver = Label("OverScore", game.GameOver);
        game.TextBestScoreOver = Label("OverBestScore", game.GameOver);
        game.TextTimeOver = Label("OverTime", game.GameOver);
        Btn("Continue", game.GameOver, () => game.OnSelectButton(4));
        Btn("OverRestart", game.GameOver, () => game.OnSelectButton(2));
        Btn("OverMenu", game.GameOver, () => game.OnSelectButton(3));
    }
}
