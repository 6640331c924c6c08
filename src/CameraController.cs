/*
 * Runs one game scene: ice cubes and stars fall from shuffled spawn points, touches break them,
 * and the score, level progress, elapsed time and Appodeal ads are handled here. Update drives the
 * per-frame HUD text and spawning, either for numbered levels (FreeMode 0) or for a timed free
 * mode (FreeMode 1). Spawning only happens while Mode is 1, which is set once the level animator
 * reaches a state tagged "Exit". FixedUpdate pushes LevelAnim and Over to the animators and
 * raycasts the touches. Update and FixedUpdate share touch state through the StartSwipe/StartTap
 * fields and the trail objects. Boost counts, best score, stored stars and skin choice live in
 * PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;


/// <summary>
/// Implements IRewardedVideoAdListener so that, after Start registers it, Appodeal calls the
/// onRewardedVideo* methods below. Spawned IceCube and Star objects receive a reference back to
/// this component.
/// </summary>
public class CameraController : MonoBehaviour, IRewardedVideoAdListener
{
    public Camera _Camera;
    /// <summary>
    /// The four sprite arrays are indexed by the same random number in 0..MaxRand-1, so each needs
    /// at least MaxRand entries. Level-ups raise MaxRand by one at a time, up to 10.
    /// </summary>
    public Sprite[] SpritesIce;
    public Sprite[] SpriteIceSphere;
    public Sprite[] SpritesIgrushSphere;

    public Sprite[] SpritesIgrush;
    /// <summary>
    /// Exclusive upper bound for the random sprite index given to each spawned cube or star.
    /// </summary>
    public int MaxRand;

    public int LevelNum;
    /// <summary>
    /// tm1 is the spawn timer, reset after each spawn tick. tm2 is total play time, shown in the
    /// HUD and on game over. tmm1 holds the seconds and tmm2 the whole minutes elapsed on the
    /// free-mode clock.
    /// </summary>
    public float tm1, tm2, tmm1, tmm2;
    public float MaxTime1;
    /// <summary>
    /// MaxTimeSpawn is the level-mode spawn interval and shrinks each level. MaxTimeSpawn2 is the
    /// free-mode interval and stays fixed.
    /// </summary>
    public float MaxTimeSpawn,MaxTimeSpawn2;
    /// <summary>
    /// MaxSpeed is handed to level-mode spawns and grows by 0.25 per level. MaxSpeed2 is used for
    /// every free-mode spawn.
    /// </summary>
    public float MaxSpeed,MaxSpeed2;
    public GameObject PrefabIceCube;
    public GameObject PrefabIceCubeSwipe;

    public GameObject PrefabStar;
    public GameObject GameOver;
    public GameObject PauseGame;

    /// <summary>
    /// Mode is 0 while the level intro plays, 1 while spawning, and 2 when paused or over.
    /// CountSpawn counts this level's spawns, capped at MaxCount. Over is pushed to _AnimatorOver.
    /// StartTap/StartTap2 hand a touch's Began phase from Update to FixedUpdate.
    /// </summary>
    public int Score, Stars, Count, MaxCount, Mode, LevelAnim, CountSpawn, Over,StartSwipe,StartSwipe2,StartTap,StartTap2;
    public Text TextScore, TextTime, TextLevel, TextCount,TextScoreOver,TextBestScoreOver,TextTimeOver;
    public Text TextBoostTime, TextBoostEnergy, TextBoostRocket;
    public Text TextKDTimeBoost,TextKDEnergyBoost, TextKDRocketBoost;
    public Text TextStars;

    public Animator _AnimatorLevel, _AnimatorOver;
    public AnimatorStateInfo _ASI_Level;

    public AudioSource _AudioSource;
    public AudioSource _AudioSource2;

    public AudioClip clipOver, ClipNewLevel;

    /// <summary>
    /// Spawns index this array through a shuffled 0..5 slot list, so it needs at least six entries.
    /// </summary>
    public Transform[] PosSpawns;

    /// <summary>
    /// Used only by Swipe, which classifies a mouse drag.
    /// </summary>
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    /// <summary>
    /// Screen-pixel position where the last swipe check for touch 0 (or touch 1 for MousePosStart2)
    /// took place. FixedUpdate measures movement from here.
    /// </summary>
    public Vector2 MousePosStart;
    public Vector2 MousePosStart2;
    public int CountBoostTime, CountBoostEnergy, CountBoostRocket;
    /// <summary>
    /// CountSpawnStar is the spawn number within the level at which the level's single star
    /// appears. cs_s counts spawns toward it, stops_s becomes 1 once the star exists, and starsPref
    /// is the stored star total read at start.
    /// </summary>
    public int OneSpawnStar, CountSpawnStar,cs_s,stops_s,starsPref;

    /// <summary>
    /// Each boost flag is 1 while that boost's cooldown runs. FreeMode is read from PlayerPrefs.
    /// </summary>
    public int SlowMode, EnergyMode, RocketMode, FreeMode;
    /// <summary>
    /// Elapsed scaled time of each boost. The limits checked in Update are 3, 10 and 5 seconds.
    /// </summary>
    public float tm1boost, tm2boost, tm3boost;
    public Image ImageTimeBoost, ImageEnergyBoost, ImageRocketBoost;

    public GameObject PrefabTrail;
    public GameObject EmptyTrail1;
    public GameObject EmptyTrail2;

    /// <summary>
    /// World positions of touches 0 and 1 from their latest Moved phase. The trails are placed at
    /// these points.
    /// </summary>
    public Vector3 vec3;
    public Vector3 vec32;

    public GameObject BoostObject1;
    public GameObject BoostObject2;
    public GameObject BoostObject3;

    public SpriteRenderer RenderSpriteBag1, RenderSpriteBag2;

    public Sprite[] Bags1, Bags2;

    void Start()
    {
        // The skin index comes from PlayerPrefs (0 if the key is absent) and must be valid for
        // both arrays. Bags2 feeds RenderSpriteBag1 and Bags1 feeds RenderSpriteBag2.
        RenderSpriteBag1.sprite = Bags2[PlayerPrefs.GetInt("NumSelectSkin")];
        RenderSpriteBag2.sprite = Bags1[PlayerPrefs.GetInt("NumSelectSkin")];

        // Update only acts on the values 0 and 1. Any other stored value leaves both its spawning
        // branches idle.
        FreeMode = PlayerPrefs.GetInt("FreeMode");
     
        CountBoostEnergy = PlayerPrefs.GetInt("CountBoostEnergy");
        CountBoostTime = PlayerPrefs.GetInt("CountBoostTime");

        CountBoostRocket = PlayerPrefs.GetInt("CountBoostRocket");

        // Sets the free-mode clock label before the first Update overwrites it. Russian and
        // Ukrainian share one label.
        switch (FreeMode)
        {
            case 1:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Russian:
                        TextCount.text = "Время: 2:59";
                        break;
                    case SystemLanguage.Ukrainian:
                        TextCount.text = "Время: 2:59";
                        break;
                    default:
                        TextCount.text = "Time: 2:59";
                        break;
                }
                break;
        }

        starsPref = PlayerPrefs.GetInt("StarsOne");

        // LevelAnim 1 starts the level intro on _AnimatorLevel. Mode stays 0 until that animation
        // reaches its "Exit" tag.
        LevelAnim = 1;
        // The first level needs 5 cubes. Each level-up adds 5 more.
        MaxCount = 5;

        _AudioSource.clip = ClipNewLevel;
        _AudioSource.Play();

        Appodeal.setRewardedVideoCallbacks(this);

        // The integer Random.Range excludes its maximum, so this picks 1..MaxCount. For example,
        // with MaxCount 5 the star comes with one of the level's five spawns.
        CountSpawnStar = UnityEngine.Random.Range(1, MaxCount + 1);
    }


    /// <summary>
    /// Shows a bottom banner, clears the objects tagged "IceCube", plays the game-over clip,
    /// records the best score and fills the game-over labels. Objects tagged "IceCubeSwipe" are not
    /// destroyed here.
    /// </summary>
    public void OnGameOver()
    {
        Appodeal.show(Appodeal.BANNER_BOTTOM);

        GameObject[] HiddenObjects = GameObject.FindGameObjectsWithTag("IceCube");
        foreach (GameObject s in HiddenObjects)
        {
            Destroy(s);
        }
       

        _AudioSource.clip = clipOver;
        _AudioSource.Play();

        // Mode 2 stops both spawning branches in Update.
        Mode = 2;

        // A new best is saved first, so the best-score text below shows it.
        if (Score > PlayerPrefs.GetInt("BestScore"))
        {
            PlayerPrefs.SetInt("BestScore", Score);
        }

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:

                    TextScoreOver.text = "ОЧКИ: " + Score;
                    TextBestScoreOver.text = "МАКС: " + PlayerPrefs.GetInt("BestScore");
                    TextTimeOver.text = "ВРЕМЯ: " + Math.Round(tm2, 1);
                    break;
            case SystemLanguage.Ukrainian:
                    TextScoreOver.text = "ОЧКИ: " + Score;
                    TextBestScoreOver.text = "МАКС: " + PlayerPrefs.GetInt("BestScore");
                    TextTimeOver.text = "ВРЕМЯ: " + Math.Round(tm2, 1);
                    break;
               
            default:
                    TextScoreOver.text = "SCORE: " + Score;
                    TextBestScoreOver.text = "BEST SCORE: " + PlayerPrefs.GetInt("BestScore");
                    TextTimeOver.text = "TIME: " + Math.Round(tm2, 1);
                    break;
        }

        


        // FixedUpdate passes Over 1 to _AnimatorOver.
        Over = 1;
    }

    /// <summary>
    /// Button handler. 0 pauses, 1 resumes, 2 reloads the game scene, 3 banks stars and returns to
    /// the menu, and 4 starts a rewarded video.
    /// </summary>
    public void OnSelectButton(int typeBut)
    {
        switch (typeBut)
        {
            case 0:
                Mode = 2;
                PauseGame.SetActive(true);
                // With timeScale 0, Time.deltaTime is 0 and physics steps stop, so every timer and
                // FixedUpdate tap check freezes while paused.
                Time.timeScale = 0;
                break;
            case 1:
                Mode = 1;
                // Resuming keeps the 0.6 slow-motion scale if the time boost is still running.
                switch (SlowMode) {
                    case 0:
                        Time.timeScale = 1;
                        break;
                    default:
                        Time.timeScale = 0.6f;
                        break;
                }
                
                PauseGame.SetActive(false);

                break;
            case 2:
                Appodeal.hide(Appodeal.BANNER);
                Time.timeScale = 1;
                // Reloading the scene brings every field back to its scene value. Stars collected
                // this run are not added to StarsOne on this path.
                SceneManager.LoadScene("Game");
                break;
            case 3:
                // Adds this run's Stars to the stored StarsOne total before leaving for the menu.
                int _StarsOne = PlayerPrefs.GetInt("StarsOne");
                _StarsOne += Stars;
                PlayerPrefs.SetInt("StarsOne", _StarsOne);
                Appodeal.hide(Appodeal.BANNER);
                Time.timeScale = 1;
                Appodeal.show(Appodeal.INTERSTITIAL);
                // Removes the object tagged "Music" before the menu scene loads.
                Destroy(GameObject.FindWithTag("Music"));
                SceneManager.LoadScene("Menu");
                break;
            case 4:
                // Time is unpaused before the ad. The game resumes only in
                // onRewardedVideoFinished.
                Time.timeScale = 1;
                Appodeal.hide(Appodeal.BANNER);
                Appodeal.show(Appodeal.REWARDED_VIDEO);
                break;
               
        }

       
         
    }


    /// <summary>
    /// Type 0 is slow motion, 1 is energy and 2 is rocket. Each applies only when its boost is idle
    /// and its count is above 0. The count is decremented and saved at once. The cooldown text is
    /// shown and the icon dimmed to half alpha until Update restores them.
    /// </summary>
    public void OnTypBoost(int type)
    {
        if (type == 0 && SlowMode == 0 && CountBoostTime > 0)
        {
            TextKDTimeBoost.enabled = true;
            ImageTimeBoost.color = new Color(1f, 1f, 1f, 0.5f);
            // The cooldown counts scaled time, so at scale 0.6 the 3-second limit in Update lasts
            // 3 / 0.6 = 5 real seconds.
            Time.timeScale = 0.6f;
            CountBoostTime--;
            PlayerPrefs.SetInt("CountBoostTime", CountBoostTime);
            SlowMode = 1;
           
        }

        if (type == 1 && EnergyMode == 0 && CountBoostEnergy > 0)
        {
            TextKDEnergyBoost.enabled = true;
            ImageEnergyBoost.color = new Color(1f, 1f, 1f, 0.5f);
            // Calls OnSlomThis on every current object with either cube tag. Unlike the touch
            // checks, it does not test RenderIce first.
            GameObject[] HiddenObjects = GameObject.FindGameObjectsWithTag("IceCube");
            foreach (GameObject s in HiddenObjects)
            {
                s.GetComponent<IceCube>().OnSlomThis();
            }

            GameObject[] HiddenObjects2 = GameObject.FindGameObjectsWithTag("IceCubeSwipe");
            foreach (GameObject s in HiddenObjects2)
            {
                s.GetComponent<IceCube>().OnSlomThis();
            }

            CountBoostEnergy--;
            PlayerPrefs.SetInt("CountBoostEnergy", CountBoostEnergy);
            EnergyMode = 1;

        }

        if (type == 2 && RocketMode == 0 && CountBoostRocket > 0)
        {
            TextKDRocketBoost.enabled = true;
            ImageRocketBoost.color = new Color(1f, 1f, 1f, 0.5f);
            // Breaks at most the first 4 tap cubes and the first 3 swipe cubes returned by the tag
            // search. For example, 6 tap cubes and 2 swipe cubes on screen give 4 + 2 breaks.
            int broken = 0;
            GameObject[] HiddenObjects = GameObject.FindGameObjectsWithTag("IceCube");
            foreach (GameObject s in HiddenObjects)
            {
                if (broken < 4)
                {
                    s.GetComponent<IceCube>().OnSlomThis();
                    broken++;
                }
          
            }

            broken = 0;

            GameObject[] HiddenObjects2 = GameObject.FindGameObjectsWithTag("IceCubeSwipe");
            foreach (GameObject s in HiddenObjects2)
            {
                if (broken < 3)
                {
                    s.GetComponent<IceCube>().OnSlomThis();
                    broken++;
                }
            }

            CountBoostRocket--;
            PlayerPrefs.SetInt("CountBoostRocket", CountBoostRocket);
            RocketMode = 1;
        }
    }



    // Update is called once per frame
    void Update()
    {
        // Swipe only logs mouse drag directions. It does not affect gameplay.
        Swipe();
        TextBoostTime.text = "" + CountBoostTime;
        TextBoostEnergy.text = "" + CountBoostEnergy;
        TextBoostRocket.text = "" + CountBoostRocket;

        // Each active boost adds scaled deltaTime and shows its remaining time rounded to 0.1.
        // Reaching the limit re-enables the button by resetting the flag and the timer.
        if (SlowMode == 1)
        {
            tm1boost += Time.deltaTime;
            TextKDTimeBoost.text = "" + Math.Round(3 - tm1boost,1);

            if (tm1boost >= 3)
            {
                // Ending slow motion sets the scale straight to 1, even if the game is paused at
                // that moment.
                Time.timeScale = 1;
                TextKDTimeBoost.enabled = false;
                ImageTimeBoost.color = new Color(1f, 1f, 1f, 1);
                SlowMode = 0;
                tm1boost = 0;
            }
        }


        if (EnergyMode == 1)
        {
            tm2boost += Time.deltaTime;
            TextKDEnergyBoost.text = "" + Math.Round(10 - tm2boost, 1);

            if (tm2boost >= 10)
            {
                TextKDEnergyBoost.enabled = false;
                ImageEnergyBoost.color = new Color(1f, 1f, 1f, 1);
                EnergyMode = 0;
                tm2boost = 0;
            }
        }

        if (RocketMode == 1)
        {
            tm3boost += Time.deltaTime;
            TextKDRocketBoost.text = "" + Math.Round(5 - tm3boost, 1);

            if (tm3boost >= 5)
            {
                TextKDRocketBoost.enabled = false;
                ImageRocketBoost.color = new Color(1f, 1f, 1f, 1);
                RocketMode = 0;
                tm3boost = 0;
            }
        }

        // Read once per frame. It is checked at the end of each mode branch to switch Mode from 0
        // to 1.
        _ASI_Level = _AnimatorLevel.GetCurrentAnimatorStateInfo(0);

        // Free mode: one cube per MaxTimeSpawn2 interval and a clock that ends the game. There is
        // no level counting and no star.
        if (FreeMode == 1)
        {

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                    TextScore.text = "ОЧКИ: " + Score;
                    break;
                case SystemLanguage.Ukrainian:
                    TextScore.text = "ОЧКИ: " + Score;
                    break;
               
                default:
                    TextScore.text = "SCORE: " + Score;
                    break;
            }

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                    TextLevel.text = "Свободный режим!";
                    break;
                case SystemLanguage.Ukrainian:
                    TextLevel.text = "Свободный режим!";
                    break;
                
                default:
                    TextLevel.text = "FREE MODE!";
                    break;
            }


            if (Mode == 1)
            {
                tmm1 += Time.deltaTime;

                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Russian:
                        // The label is 2 minus whole minutes, then 59 minus seconds, each rounded.
                        // For example, tmm2 0 and tmm1 10.4 give "2:49". Seconds are not
                        // zero-padded.
                        TextCount.text = "ВРЕМЯ: " + (Mathf.RoundToInt(2f - tmm2) + ":" + Mathf.RoundToInt(59f - tmm1));
                        break;
                    case SystemLanguage.Ukrainian:
                        TextCount.text = "ВРЕМЯ: " + (Mathf.RoundToInt(2f - tmm2) + ":" + Mathf.RoundToInt(59f - tmm1));
                        break;
                   
                    default:
                        TextCount.text = "Time: " + (Mathf.RoundToInt(2f - tmm2) + ":" + Mathf.RoundToInt(59f - tmm1));
                        break;
                }


                // This is checked before the rollover below. After two 59-second rollovers, tmm2
                // is 2, and once tmm1 reaches 59 the game ends, after about 177 seconds of scaled
                // play.
                if (tmm2 >= 2f && tmm1 >= 59f)
                {
                    OnGameOver();
                }

                if (tmm1 > 59f)
                {
                    tmm2++;
                    tmm1 = 0;
                }

                int RandomSpawn = UnityEngine.Random.Range(1, 4);

                tm2 += Time.deltaTime;

                int[] slots = new int[6];
                int PosSpawn = 0;
                int NextSlot = 0;

                for (int i = 0; i < slots.Length; i++)
                {
                    slots[i] = i;
                }

                System.Random rng = new System.Random();

                // System.Random.Next(t + 1) returns 0 to t, so the last pass swaps slot 0 with
                // itself.
                for (int t = slots.Length - 1; t >= 0; t--)
                {
                    int y = rng.Next(t + 1);
                    int slot = slots[t];
                    slots[t] = slots[y];
                    slots[y] = slot;
                }


                // Free mode spawns one cube per tick at slots[0], a random one of the first six
                // spawn points.
                tm1 += Time.deltaTime;
                if (tm1 >= MaxTimeSpawn2)
                {
                    GameObject newIceCube = null;

                    // The value is 0..3, so one spawn in four is a swipe cube, which uses the
                    // sphere sprite arrays.
                    int TypeCube = UnityEngine.Random.Range(0, 4);

                    if (TypeCube == 0)
                    {
                        newIceCube = Instantiate(PrefabIceCubeSwipe, new Vector2(PosSpawns[slots[NextSlot]].position.x, PosSpawns[slots[NextSlot]].position.y), Quaternion.identity);
                        int random = UnityEngine.Random.Range(0, MaxRand);
                        newIceCube.GetComponent<IceCube>().Number = random;
                        newIceCube.GetComponent<IceCube>().SpriteIce = SpriteIceSphere[random];
                        newIceCube.GetComponent<IceCube>().SpriteIgrush = SpritesIgrushSphere[random];
                        newIceCube.GetComponent<IceCube>().Speed = MaxSpeed2;
                        // Gives the cube a reference back to this controller.
                        newIceCube.GetComponent<IceCube>()._CameraController = GetComponent<CameraController>();
                    }
                    else
                    {
                        newIceCube = Instantiate(PrefabIceCube, new Vector2(PosSpawns[slots[NextSlot]].position.x, PosSpawns[slots[NextSlot]].position.y), Quaternion.identity);
                        int random = UnityEngine.Random.Range(0, MaxRand);
                        newIceCube.GetComponent<IceCube>().Number = random;
                        newIceCube.GetComponent<IceCube>().SpriteIce = SpritesIce[random];
                        newIceCube.GetComponent<IceCube>().SpriteIgrush = SpritesIgrush[random];
                        newIceCube.GetComponent<IceCube>().Speed = MaxSpeed2;
                        newIceCube.GetComponent<IceCube>()._CameraController = GetComponent<CameraController>();
                    }



                    tm1 = 0;
                }

            }

            // Runs after the spawn code, so spawning starts on the frame after the intro reaches
            // "Exit".
            if (_ASI_Level.IsTag("Exit"))
            {
                LevelAnim = 0;
                Mode = 1;
            }


        }

        // Level mode: each level spawns MaxCount cubes in bursts and one star. It advances once
        // Count reaches MaxCount.
        if (FreeMode == 0)
        {
            // Shows the stars stored at start plus those gained this run.
            TextStars.text = "" + (Stars + starsPref);

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                    TextScore.text = "ОЧКИ: " + Score;
                    break;
                case SystemLanguage.Ukrainian:
                    TextScore.text = "ОЧКИ: " + Score;
                    break;
                
                default:
                    TextScore.text = "SCORE: " + Score;
                    break;
            }


            // Level-up. Speed rises by 0.25 and the spawn interval drops by 0.15, down to a floor
            // of 0.25. For example, an interval of 1.0 reaches the floor after five level-ups. The
            // level then needs 5 more cubes, gets a new star spawn number, and waits for the intro
            // again with Mode 0.
            if (Count >= MaxCount)
            {
                _AudioSource.clip = ClipNewLevel;
                _AudioSource.Play();

                MaxSpeed += 0.25f;
                MaxTimeSpawn -= 0.15f;

                if (MaxTimeSpawn <= 0.25f)
                {
                    MaxTimeSpawn = 0.25f;
                }

                LevelAnim = 1;

                LevelNum++;
                MaxCount += 5;
                CountSpawnStar = UnityEngine.Random.Range(1, MaxCount + 1);
                cs_s = 0;
                stops_s = 0;
                Mode = 0;
                Count = 0;
                CountSpawn = 0;

                // MaxRand stops growing at 10, which bounds the sprite indices.
                if (MaxRand < 10)
                {
                    MaxRand++;
                }

            }

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                    TextLevel.text = "УРОВЕНЬ " + LevelNum;
                    TextCount.text = "ОСТАЛОСЬ: " + Count + "/" + MaxCount;
                    break;
                case SystemLanguage.Ukrainian:
                    TextLevel.text = "УРОВЕНЬ " + LevelNum;
                    TextCount.text = "ОСТАЛОСЬ: " + Count + "/" + MaxCount;
                    break;
                
                default:
                    TextLevel.text = "LEVEL " + LevelNum;
                    TextCount.text = "ALL GIFTS: " + Count + "/" + MaxCount;
                    break;
            }

            // Spawning stops once this level's MaxCount cubes exist, even before Count reaches
            // MaxCount.
            if (Mode == 1 && CountSpawn < MaxCount)
            {

                int RandomSpawn = UnityEngine.Random.Range(1, 4);

                // tm2 only advances while spawning is active, so intro and pause time are not
                // counted.
                tm2 += Time.deltaTime;

                // Same six-slot shuffle as free mode; NextSlot moves through it and stays below 3,
                // because at most three cubes spawn per tick.
                int[] slots = new int[6];
                int PosSpawn = 0;
                int NextSlot = 0;

                for (int i = 0; i < slots.Length; i++)
                {
                    slots[i] = i;
                }

                System.Random rng = new System.Random();

                for (int t = slots.Length - 1; t >= 0; t--)
                {
                    int y = rng.Next(t + 1);
                    int slot = slots[t];
                    slots[t] = slots[y];
                    slots[y] = slot;
                }


                // This label is English in every language.
                TextTime.text = "TIME ONLY: " + Math.Round(tm2, 1);

                tm1 += Time.deltaTime;
                if (tm1 >= MaxTimeSpawn)
                {
                    // RandomSpawn is 1..3 (maximum excluded), so each tick spawns up to three
                    // cubes at distinct shuffled slots.
                    for (int S = 0; S < RandomSpawn; S++)
                    {

                        PosSpawn = UnityEngine.Random.Range(0, PosSpawns.Length);

                        // Re-checked inside the burst so a tick cannot overshoot MaxCount.
                        // Example: with MaxCount 5, CountSpawn 4 and a burst of 3, only one cube
                        // spawns.
                        if (CountSpawn < MaxCount)
                        {
                            cs_s++;
                            // The star spawns together with the cube whose spawn number reaches
                            // CountSpawnStar. stops_s keeps it to one star per level.
                            if (cs_s >= CountSpawnStar && stops_s == 0)
                            {
                                // The star falls from a random x between -2.362 and 2.36 at y
                                // 5.493, in world units.
                                GameObject newStar = Instantiate(PrefabStar, new Vector2(UnityEngine.Random.Range(-2.362f, 2.36f), 5.493f), Quaternion.identity);
                                int random = UnityEngine.Random.Range(0, MaxRand);
                                newStar.GetComponent<Star>().Number = random;

                                newStar.GetComponent<Star>().Speed = MaxSpeed;
                                newStar.GetComponent<Star>()._CameraController = GetComponent<CameraController>();
                                stops_s = 1;
                            }

                            GameObject newIceCube = null;

                            // Levels 1 and 2 spawn only tap cubes. From level 3 on, one cube in
                            // four is a swipe cube.
                            if (LevelNum <= 2)
                            {
                                newIceCube = Instantiate(PrefabIceCube, new Vector2(PosSpawns[slots[NextSlot]].position.x, PosSpawns[slots[NextSlot]].position.y), Quaternion.identity);
                                int random = UnityEngine.Random.Range(0, MaxRand);
                                newIceCube.GetComponent<IceCube>().Number = random;
                                newIceCube.GetComponent<IceCube>().SpriteIce = SpritesIce[random];
                                newIceCube.GetComponent<IceCube>().SpriteIgrush = SpritesIgrush[random];
                                newIceCube.GetComponent<IceCube>().Speed = MaxSpeed;
                                newIceCube.GetComponent<IceCube>()._CameraController = GetComponent<CameraController>();
                            }
                            else
                            {
                                int TypeCube = UnityEngine.Random.Range(0, 4);

                                if (TypeCube == 0)
                                {
                                    newIceCube = Instantiate(PrefabIceCubeSwipe, new Vector2(PosSpawns[slots[NextSlot]].position.x, PosSpawns[slots[NextSlot]].position.y), Quaternion.identity);
                                    int random = UnityEngine.Random.Range(0, MaxRand);
                                    newIceCube.GetComponent<IceCube>().Number = random;
                                    newIceCube.GetComponent<IceCube>().SpriteIce = SpriteIceSphere[random];
                                    newIceCube.GetComponent<IceCube>().SpriteIgrush = SpritesIgrushSphere[random];
                                    newIceCube.GetComponent<IceCube>().Speed = MaxSpeed;
                                    newIceCube.GetComponent<IceCube>()._CameraController = GetComponent<CameraController>();
                                }
                                else
                                {
                                    newIceCube = Instantiate(PrefabIceCube, new Vector2(PosSpawns[slots[NextSlot]].position.x, PosSpawns[slots[NextSlot]].position.y), Quaternion.identity);
                                    int random = UnityEngine.Random.Range(0, MaxRand);
                                    newIceCube.GetComponent<IceCube>().Number = random;
                                    newIceCube.GetComponent<IceCube>().SpriteIce = SpritesIce[random];
                                    newIceCube.GetComponent<IceCube>().SpriteIgrush = SpritesIgrush[random];
                                    newIceCube.GetComponent<IceCube>().Speed = MaxSpeed;
                                    newIceCube.GetComponent<IceCube>()._CameraController = GetComponent<CameraController>();
                                }
                            }

                            CountSpawn++;

                            NextSlot++;
                        } else
                        {
                            // Jumps the loop counter to its end once the cap is reached.
                            S = RandomSpawn;
                        }



                    }

                    // The timer resets after every tick, even one that spawned nothing.
                    tm1 = 0;
                }

            }

            if (_ASI_Level.IsTag("Exit"))
            {
                LevelAnim = 0;
                Mode = 1;
            }
        }

        // Only Moved phases update the world positions, so a new trail starts at the point from
        // the last movement.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                vec3 = _Camera.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
        }

        if (Input.touchCount > 1)
        {
            if (Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                vec32 = _Camera.ScreenToWorldPoint(Input.GetTouch(1).position);
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                MousePosStart = Input.GetTouch(0).position;
                StartSwipe = 1;
                // A value of 2 means FixedUpdate already handled the previous Began, so it clears
                // to 0. Otherwise 1 marks this tap for the next physics step.
                StartTap = StartTap == 2 ? 0 : 1;
                EmptyTrail1 = Instantiate(PrefabTrail, new Vector3(vec3.x, vec3.y, 0), Quaternion.identity);
                
               
            }    
        }

        // Lifting the finger ends swipe checks for touch 0 and removes its trail.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                StartSwipe = 0;
                Destroy(EmptyTrail1);
            }
        }

        if (Input.touchCount > 1)
        {
            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                MousePosStart2 = Input.GetTouch(1).position;
                StartSwipe2 = 1;
                StartTap2 = StartTap2 == 2 ? 0 : 1;
                EmptyTrail2 = Instantiate(PrefabTrail, new Vector3(vec32.x, vec32.y, 0), Quaternion.identity);


            }
        }

        if (Input.touchCount > 1)
        {
          
            if (Input.GetTouch(1).phase == TouchPhase.Ended)
            {
                StartSwipe2 = 0;
                Destroy(EmptyTrail2);
            }
        }

        // Also removes a trail left behind when its swipe flag is already 0.
        if (StartSwipe == 0)
        {
            if (EmptyTrail1 != null)
            {
                Destroy(EmptyTrail1);
            }
           
        }

        if (StartSwipe2 == 0)
        {
            if (EmptyTrail2 != null)
            {
                Destroy(EmptyTrail2);
            }
        }

        // With no touches at all, both trails are removed, covering touches whose Ended phase was
        // not seen.
        if (Input.touchCount == 0)
        {
            if (EmptyTrail1 != null)
            {
                Destroy(EmptyTrail1);
            }

            if (EmptyTrail2 != null)
            {
                Destroy(EmptyTrail2);
            }
        }
      
    }

    /// <summary>
    /// Runs on physics steps, so it stops while timeScale is 0. Swipe and tap breaking therefore
    /// pause with the game.
    /// </summary>
    private void FixedUpdate()
    {

        // Mirrors the LevelAnim and Over fields into animator parameters each physics step.
        _AnimatorLevel.SetInteger("LevelAnim", LevelAnim);
        _AnimatorOver.SetInteger("Over", Over);

        // A drag on touch 0 breaks a visible swipe cube under the finger. The drag counts once the
        // finger has moved more than 0.6 screen pixels since the last check.
        if (StartSwipe == 1)
        {
            if (EmptyTrail1 != null)
            {
                EmptyTrail1.transform.position = new Vector2(vec3.x, vec3.y);

                if (Input.touchCount > 0)
                {
                    if (MousePosStart.x != Input.GetTouch(0).position.x || MousePosStart.y != Input.GetTouch(0).position.y)
                    {
                        if (Vector2.Distance(MousePosStart, Input.GetTouch(0).position) > 0.6f)
                        {

                            // A raycast with a zero direction acts as a point query at the touch's
                            // world position.
                            RaycastHit2D raycastHit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);

                            if (raycastHit2D.collider != null)
                            {
                                if (raycastHit2D.collider.gameObject.tag == "IceCubeSwipe")
                                {

                                    if (raycastHit2D.collider.gameObject.GetComponent<IceCube>().RenderIce.enabled == true)
                                    {
                                        raycastHit2D.collider.gameObject.GetComponent<IceCube>().OnSlomThis();
                                    }
                                }
                            }

                            // Moves the reference point, so each check measures movement from the
                            // previous check and not from where the touch began.
                            MousePosStart = Input.GetTouch(0).position;
                        }
                    }
                }
            }
        }

        // Same drag check for the second finger, using touch 1 and its own trail and reference
        // point.
        if (StartSwipe2 == 1)
        {
            if (EmptyTrail2 != null)
            {
                EmptyTrail2.transform.position = new Vector2(vec32.x, vec32.y);

                if (Input.touchCount > 1)
                {
                    if (MousePosStart2.x != Input.GetTouch(1).position.x || MousePosStart2.y != Input.GetTouch(1).position.y)
                    {
                        if (Vector2.Distance(MousePosStart2, Input.GetTouch(1).position) > 0.6f)
                        {

                            RaycastHit2D raycastHit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position), Vector2.zero);

                            if (raycastHit2D.collider != null)
                            {
                                if (raycastHit2D.collider.gameObject.tag == "IceCubeSwipe")
                                {

                                    if (raycastHit2D.collider.gameObject.GetComponent<IceCube>().RenderIce.enabled == true)
                                    {
                                        raycastHit2D.collider.gameObject.GetComponent<IceCube>().OnSlomThis();
                                    }
                                }
                            }

                            MousePosStart2 = Input.GetTouch(1).position;
                        }
                    }
                }
            }
        }

        // Taps act on the Began phase; a touch that began in a frame without a physics step is held
        // in StartTap (1) by Update for the next step, and 2 tells Update the step has seen it.
        // Tap cubes break here, while swipe cubes only break through the drag checks above.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began || StartTap == 1)
            {
                StartTap = Input.GetTouch(0).phase == TouchPhase.Began ? 2 : 0;
                RaycastHit2D raycastHit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);

                if (raycastHit2D.collider != null)
                {
                    if (raycastHit2D.collider.gameObject.tag == "IceCube")
                    {

                        if (raycastHit2D.collider.gameObject.GetComponent<IceCube>().RenderIce.enabled == true)
                        {
                            raycastHit2D.collider.gameObject.GetComponent<IceCube>().OnSlomThis();
                        }
                    }

                    if (raycastHit2D.collider.gameObject.tag == "Star")
                    {

                        // Only a star whose Mode is 0 can be broken by a tap.
                        if (raycastHit2D.collider.gameObject.GetComponent<Star>().Mode == 0)
                        {
                            raycastHit2D.collider.gameObject.GetComponent<Star>().OnSlomThis();
                        }
                    }
                }
            }
        }

        if (Input.touchCount > 1)
        {
            if (Input.GetTouch(1).phase == TouchPhase.Began || StartTap2 == 1)
            {
                StartTap2 = Input.GetTouch(1).phase == TouchPhase.Began ? 2 : 0;
                RaycastHit2D raycastHit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position), Vector2.zero);

                if (raycastHit2D.collider != null)
                {
                    if (raycastHit2D.collider.gameObject.tag == "IceCube")
                    {

                        if (raycastHit2D.collider.gameObject.GetComponent<IceCube>().RenderIce.enabled == true)
                        {
                            raycastHit2D.collider.gameObject.GetComponent<IceCube>().OnSlomThis();
                        }
                    }

                    if (raycastHit2D.collider.gameObject.tag == "Star")
                    {

                        if (raycastHit2D.collider.gameObject.GetComponent<Star>().Mode == 0)
                        {
                            raycastHit2D.collider.gameObject.GetComponent<Star>().OnSlomThis();
                        }
                    }
                }
            }
        }


    }


    #region RewardedVideo callback handlers

    /// <summary>
    /// The load, fail and shown callbacks only print to the log.
    /// </summary>
    public void onRewardedVideoLoaded()
    {
        print("Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        print("Video failed");
    }

    public void onRewardedVideoShown()
    {
        print("Video shown");
    }

    /// <summary>
    /// Closing without finishing changes nothing. The game stays as it was when the video was
    /// requested.
    /// </summary>
    public void onRewardedVideoClosed(bool finished)
    {
    }

    /// <summary>
    /// The reward is a continue. Time is restored and the level's spawn counters are reset, so the
    /// current level replays from its intro with Over 0 hiding the game-over animation. Score,
    /// LevelNum, MaxCount, speeds and tm2 are kept.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {

        Time.timeScale = 1;

        switch (FreeMode)
        {
            // Level mode also clears the star counters, so the level gets its star again at the
            // existing CountSpawnStar.
            case 0:
                CountSpawn = 0;
                Mode = 0;
                tm1 = 0;
                Over = 0;
                LevelAnim = 1;
                Count = 0;
                cs_s = 0;
                stops_s = 0;
                break;
            // Free mode restarts the clock at a full 2:59.
            case 1:
                CountSpawn = 0;
                Mode = 0;
                tm1 = 0;
                Over = 0;
                LevelAnim = 1;
                Count = 0;
                tmm1 = 0;
                tmm2 = 0;
                break;
        }
        
 
    }

    #endregion

    /// <summary>
    /// Classifies a mouse drag, from press to release, by its normalized direction. It only writes
    /// a log line.
    /// </summary>
    public void Swipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

            // After normalizing, a drag of (30, 100) becomes about (0.29, 0.96) and logs "up". A
            // diagonal (0.6, 0.8) passes neither the vertical nor the horizontal band and logs
            // nothing, as does a zero-length drag.
            currentSwipe.Normalize();

            //свайп вверх
            if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
            {
                Debug.Log("up swipe");
            }
            //свайп вниз
            if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
            {
                Debug.Log("down swipe");
            }
            //свайп влево
            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                Debug.Log("left swipe");
            }
            //свайп вправо
            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                Debug.Log("right swipe");
            }
        }
    }
}
