/*
 * Runs the main menu: it shows saved stars, best score and boost counts from PlayerPrefs, sells
 * boosts and the skin pack for stars, toggles sound, and loads the Game scene with the chosen
 * FreeMode. It also drives a rewarded-ad chain kept in the NumRek key, where each reward steps it
 * through 0, 1, 2 and 3. Steps 1 and 2 open a ten-minute window (StartBoostStar, timed from
 * sysString2) to watch the next ad, and step 3 starts an eight-hour cooldown (timed from
 * sysString) before the chain returns to 0. PlayerPrefs holds the shared state, mirrored in the
 * NumRek and StartBoostStar fields, and Update ticks both countdowns every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;

public class Menu : MonoBehaviour,IRewardedVideoAdListener{
	public Text TextScoreBest;
	public Text TextStars;
	public Text TextTime;
	public Text TextTime10Min;

	public Text TextTimeBoost;
	public Text TextEnergyBoost;
	public Text TextRocketBoost;

	public Image ImageButRek;
	public Sprite SpriteRekOne;
	public Sprite SpriteRek2;
	public Sprite SpriteRek3;
	public Sprite SpriteRek4;
	public Sprite SpriteRekReload;

	/// <summary>
	/// currentDate and oldDate time the eight-hour cooldown; the "2" variants time the ten-minute
	/// window between ads.
	/// </summary>
	public DateTime currentDate;
	public DateTime currentDate2;
	public DateTime oldDate;
	public DateTime oldDate2;
	public TimeSpan difference;
	public TimeSpan difference2;
	/// <summary>
	/// temp and temp2 hold the saved timestamps as DateTime.ToBinary longs, which is the form the
	/// sysString keys store as text.
	/// </summary>
	public long temp;
	public long temp2;

	public int Hours;
	public int Minutes;
	public int Seconds;

	/// <summary>
	/// Position in the ad chain, from 0 to 3, mirrored from the NumRek key.
	/// </summary>
	public int NumRek;
	/// <summary>
	/// Set to 1 while the ten-minute window between ads is running.
	/// </summary>
	public int StartBoostStar;
	public GameObject ParentShop;

	public GameObject ObjectBut1;
	public GameObject ObjectBut2;
	public GameObject ObjectBut3;

	public Image ImageSound;
	public Sprite SpriteSoundEnable;
	public Sprite SpriteSoundDisable;

	/// <summary>
	/// Skin buttons, indexed by the skin number stored in NumSelectSkin.
	/// </summary>
	public GameObject[] ObjectsButSkin;
	/// <summary>
	/// Registers this object for rewarded-video callbacks so that a finished video reaches
	/// onRewardedVideoFinished; the bottom banner is shown from the start.
	/// </summary>
	void Awake()
	{
		string appKey = "YOUR_APPODEAL_APP_KEY";
		Appodeal.disableLocationPermissionCheck ();
		Appodeal.initialize (appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
		Appodeal.show (Appodeal.BANNER_BOTTOM);
		Appodeal.setRewardedVideoCallbacks (this);
	}

	void Start () {
		print (PlayerPrefs.GetInt("StartBoostStar"));
		TextStars.text =string.Empty + PlayerPrefs.GetInt ("StarsOne");
		TextScoreBest.text =string.Empty + PlayerPrefs.GetInt("BestScore");
		TextTimeBoost.text =string.Empty + PlayerPrefs.GetInt("CountBoostTime");
		TextEnergyBoost.text = string.Empty + PlayerPrefs.GetInt ("CountBoostEnergy");
		TextRocketBoost.text =string.Empty + PlayerPrefs.GetInt ("CountBoostRocket");
		// Restores the ad button's look for the saved chain step; at step 3 the cooldown text
		// replaces the ten-minute text.
		NumRek = PlayerPrefs.GetInt ("NumRek");
		StartBoostStar = PlayerPrefs.GetInt ("StartBoostStar");
		if (StartBoostStar == 1) {
			TextTime10Min.enabled = true;
		}
		if (NumRek == 0) {
			ImageButRek.sprite = SpriteRekOne;
			TextTime.enabled = false;
		}
		if (NumRek == 1) {
			ImageButRek.sprite = SpriteRek2;
			TextTime.enabled = false;
		}
		if (NumRek == 2) {
			ImageButRek.sprite = SpriteRek3;
			TextTime.enabled = false;
		}
		if (NumRek == 3) {
			ImageButRek.sprite = SpriteRekReload;
			TextTime.enabled=true;
			TextTime10Min.enabled = false;
		}
		// Only exact volumes of 1 or 0 set the icon, matching the two values OnSound writes.
		if (AudioListener.volume == 1) {
			ImageSound.sprite = SpriteSoundEnable;
		}
		if (AudioListener.volume == 0) {
			ImageSound.sprite = SpriteSoundDisable;
		}
		// Without the skin pack, the skin buttons stay visible but cannot be clicked, and the
		// three purchase objects are shown.
		if (PlayerPrefs.GetInt ("AllSkins") == 0) {
			for (int i = 0; i < ObjectsButSkin.Length; i++) {
				ObjectsButSkin [i].GetComponent<Button> ().enabled = false;
			}
		}
		ObjectBut1.SetActive(PlayerPrefs.GetInt ("AllSkins")==0);
		ObjectBut2.SetActive(PlayerPrefs.GetInt ("AllSkins")==0);
		ObjectBut3.SetActive(PlayerPrefs.GetInt ("AllSkins")==0);


		// Loads both saved timestamps so that Update can count down from them.
		long.TryParse(PlayerPrefs.GetString("sysString"), out temp);
		oldDate=DateTime.FromBinary(temp);
		oldDate = DateTime.FromBinary(temp);
		difference = currentDate.Subtract(oldDate);

		long.TryParse(PlayerPrefs.GetString("sysString2"), out temp2);
		oldDate2=DateTime.FromBinary(temp2);
		oldDate2 = DateTime.FromBinary(temp2);
		difference2 = currentDate.Subtract(oldDate2);
	}
	/// <summary>
	/// Costs 500 stars; with fewer stars nothing happens. The three purchase objects are refreshed
	/// only by Start, on the next menu load.
	/// </summary>
	public void BuySkinsStars()
	{
		if (PlayerPrefs.GetInt ("StarsOne") >= 500) {
			int StarsO = PlayerPrefs.GetInt ("StarsOne");
			StarsO -= 500;
			PlayerPrefs.SetInt ("StarsOne", StarsO);
			PlayerPrefs.SetInt ("AllSkins", 1);
			for (int i = 0; i < ObjectsButSkin.Length; i++) {
				ObjectsButSkin [i].GetComponent<Button> ().enabled = true;
			}
			TextStars.text = string.Empty + PlayerPrefs.GetInt ("StarsOne");
		
		}
	}
	/// <summary>
	/// Clears the check mark on the previously selected skin (index 0 if none was saved), then
	/// selects nm and saves it.
	/// </summary>
	public void OnSelectSkin(int nm)
	{
		ObjectsButSkin [PlayerPrefs.GetInt ("NumSelectSkin")].GetComponent<ButtonSetSkin> ().ImageCheck.enabled=false;
		ObjectsButSkin [nm].GetComponent<ButtonSetSkin>().SetSelectThis();
		PlayerPrefs.SetInt ("NumSelectSkin", nm);
	}
	public void OnSound()
	{
		// NMSound stops the second branch from undoing the first in the same call; without it,
		// muting would immediately unmute.
		int NMSound = 0;
		if (AudioListener.volume == 1) {
			ImageSound.sprite = SpriteSoundDisable;
			AudioListener.volume = 0;
			NMSound = 1;
		}
		if (NMSound == 0&&AudioListener.volume == 0) {
			ImageSound.sprite = SpriteSoundEnable;
			AudioListener.volume = 1;
		}
	}
	public void OnOpenURL(string _url)
	{
		Application.OpenURL (_url);
	}
	public void OpenShop(int nm)
	{
		// A value of 0 opens the shop; any other value closes it.
		ParentShop.SetActive (nm == 0);
	}
	/// <summary>
	/// A value of 2 buys an energy boost for 5 stars, 3 buys a time boost for 3, and 4 buys a
	/// rocket boost for 3. Other values, or too few stars, change nothing.
	/// </summary>
	public void OnSelectShop(int nm)
	{
		if (nm == 2) {
			if(PlayerPrefs.GetInt("StarsOne")>=5)
			{
				int StarsO=PlayerPrefs.GetInt ("StarsOne");
				StarsO -= 5;
				PlayerPrefs.SetInt ("StarsOne", StarsO);
				int i=PlayerPrefs.GetInt ("CountBoostEnergy");
				i++;
				PlayerPrefs.SetInt ("CountBoostEnergy", i);
				TextEnergyBoost.text = string.Empty+PlayerPrefs.GetInt ("CountBoostEnergy");
				TextStars.text = string.Empty+PlayerPrefs.GetInt ("StarsOne");
			}
		}
		if (nm == 3) {
			if(PlayerPrefs.GetInt("StarsOne")>=3)
			{
				int StarsO=PlayerPrefs.GetInt ("StarsOne");
				StarsO -= 3;
				PlayerPrefs.SetInt ("StarsOne", StarsO);
				int i=PlayerPrefs.GetInt ("CountBoostTime");
				i++;
				PlayerPrefs.SetInt ("CountBoostTime", i);
				TextTimeBoost.text = string.Empty+PlayerPrefs.GetInt ("CountBoostTime");
			TextStars.text = string.Empty+PlayerPrefs.GetInt ("StarsOne");
			}
		}
		if (nm == 4) {
			if(PlayerPrefs.GetInt("StarsOne")>=3)
			{
				int StarsO=PlayerPrefs.GetInt ("StarsOne");
				StarsO -= 3;
				PlayerPrefs.SetInt ("StarsOne", StarsO);
				int i=PlayerPrefs.GetInt ("CountBoostRocket");
				i++;
				PlayerPrefs.SetInt ("CountBoostRocket", i);
				TextRocketBoost.text = string.Empty+PlayerPrefs.GetInt ("CountBoostRocket");
				TextStars.text = string.Empty+PlayerPrefs.GetInt ("StarsOne");
			}
		}
	}
	void Update () {
		// Ten-minute window display: for example, 3 minutes 20 seconds after the last reward the
		// text reads 6:39 (9-3, 59-20).
		if (StartBoostStar == 1) {
			if (NumRek == 1 || NumRek == 2) {
				currentDate2=DateTime.Now;
				difference2 = currentDate2.Subtract(oldDate2);
				TextTime10Min.text=string.Empty+(9-difference2.Minutes)+":"+(59-difference2.Seconds);
				// If the next ad is not watched within about ten minutes, the chain jumps to step
				// 3 and the eight-hour cooldown starts from this moment.
				if (difference2.TotalSeconds >= 599) {
					PlayerPrefs.SetInt ("StartBoostStar", 0);
					PlayerPrefs.SetInt ("NumRek",3);
					StartBoostStar = 0;
					NumRek = 3;
					PlayerPrefs.SetString ("sysString", DateTime.Now.ToBinary ().ToString());
					temp = Convert.ToInt64 (PlayerPrefs.GetString("sysString"));
					oldDate=DateTime.FromBinary(temp);
					ImageButRek.sprite = SpriteRek4;
					TextTime.enabled = true;
					TextTime10Min.enabled = false;
				}
		}
			// At step 3 the window flag is simply cleared once ten minutes have passed since
			// sysString2.
			if (NumRek == 3) {
				currentDate2=DateTime.Now;
				difference2 = currentDate2.Subtract(oldDate2);
				if (difference2.TotalSeconds >= 599) {
					PlayerPrefs.SetInt ("StartBoostStar", 0);
					StartBoostStar = 0;
				}
			}

		}
		// Cooldown display: after 1 hour 5 minutes 30 seconds it reads 6:54:29 (7-1, 59-5, 59-30).
		// Once eight full hours pass, the chain resets to step 0.
		if (NumRek == 3) {
			currentDate = DateTime.Now;
			difference = currentDate.Subtract(oldDate);
			TextTime.text = string.Empty +(7-difference.Hours) +":"+((59-difference.Minutes))+":"+((59-difference.Seconds))+string.Empty;
			if (difference.TotalHours >= 8 &&difference.Minutes>=0&&difference.Seconds>=0) {
				ImageButRek.sprite = SpriteRekOne;
				print ("sdffdffd");
				PlayerPrefs.SetInt ("NumRek", 0);
				NumRek = PlayerPrefs.GetInt ("NumRek");
				TextTime.enabled = false;
			}

		}
	}
	/// <summary>
	/// nm becomes FreeMode, which IceCube reads: with 0, an unbroken cube reaching the edge ends
	/// the game; with 1, it is just removed.
	/// </summary>
	public void OnStartGame(int nm)
	{
		Appodeal.hide(Appodeal.BANNER);
		PlayerPrefs.SetInt ("FreeMode", nm);
		SceneManager.LoadScene ("Game");
	}
	//AD-----------------------
	public void OnReward()
	{
		// A shown video steps the chain in onRewardedVideoFinished; when none can be shown, the
		// state below advances right away.
		if (PlayerPrefs.GetInt ("NumRek") != 3) {
			if (Appodeal.show (Appodeal.REWARDED_VIDEO)) return;
		}
		// NumC lets only one step run per call. Each branch writes the new NumRek to PlayerPrefs
		// and the next check reads it back, so without NumC step 0 would fall through all the way
		// to 3. At step 3 no branch matches and nothing changes.
		int NumC = 0;
		if (PlayerPrefs.GetInt ("NumRek") == 0) {
			ImageButRek.sprite = SpriteRek2;

			PlayerPrefs.SetString("sysString2", System.DateTime.Now.ToBinary().ToString());
			temp2 = Convert.ToInt64 (PlayerPrefs.GetString("sysString2"));
			oldDate2=DateTime.FromBinary(temp2);
			oldDate2 = DateTime.FromBinary(temp2);
			difference2 = currentDate.Subtract(oldDate2);
			// Step 1 starts the ten-minute window by saving the current time as sysString2.
			PlayerPrefs.SetInt ("NumRek",1);
			NumRek = 1;
			TextTime10Min.enabled = true;
			PlayerPrefs.SetInt ("StartBoostStar", 1);
			StartBoostStar = 1;
			NumC=1;
		}
		if (NumC == 0) {
			if (PlayerPrefs.GetInt ("NumRek") == 1) {
				ImageButRek.sprite = SpriteRek3;

				PlayerPrefs.SetString("sysString2", System.DateTime.Now.ToBinary().ToString());
				temp2 = Convert.ToInt64 (PlayerPrefs.GetString("sysString2"));
				oldDate2=DateTime.FromBinary(temp2);
				oldDate2 = DateTime.FromBinary(temp2);
				difference2 = currentDate.Subtract(oldDate2);

				PlayerPrefs.SetInt ("NumRek", 2);
				NumRek = 2;
				TextTime10Min.enabled = true;
				PlayerPrefs.SetInt ("StartBoostStar", 1);
				StartBoostStar = 1;
				NumC = 1;
			}
		}
		if (NumC == 0) {
			if (PlayerPrefs.GetInt ("NumRek") == 2) {
				// The last reward starts the eight-hour cooldown from sysString and also restamps
				// sysString2.
				ImageButRek.sprite = SpriteRek4;

				PlayerPrefs.SetInt ("NumRek",3);
				PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());
				temp = Convert.ToInt64 (PlayerPrefs.GetString("sysString"));
				oldDate=DateTime.FromBinary(temp);
				oldDate = DateTime.FromBinary(temp);
				difference = currentDate.Subtract(oldDate);

				PlayerPrefs.SetString("sysString2", System.DateTime.Now.ToBinary().ToString());
				temp2 = Convert.ToInt64 (PlayerPrefs.GetString("sysString2"));
				oldDate2=DateTime.FromBinary(temp2);
				oldDate2 = DateTime.FromBinary(temp2);
				difference2 = currentDate.Subtract(oldDate2);

				NumRek = 3;
				TextTime10Min.enabled = false;
				TextTime.enabled = true;
			}
		}
	}
	/// <summary>
	/// The loaded, failed and shown events are only logged.
	/// </summary>
	public void onRewardedVideoLoaded() {
		print ("Video loaded");
	}
	public void onRewardedVideoFailedToLoad() {
		print ("Video failed");
	}

	public void onRewardedVideoShown() {
		print ("Video shown");
	}
	/// <summary>
	/// Nothing happens on close; the chain advances only in onRewardedVideoFinished, regardless of
	/// the finished flag.
	/// </summary>
	public void onRewardedVideoClosed( bool finished) {
		
	}
	/// <summary>
	/// Called by the ad SDK after a video shown from OnReward. It steps the chain exactly as
	/// OnReward's fallback does and ignores the reward amount and name.
	/// </summary>
	public void onRewardedVideoFinished(int amount, string name) {
		int NumC = 0;
		if (PlayerPrefs.GetInt ("NumRek") == 0) {
			ImageButRek.sprite = SpriteRek2;



			PlayerPrefs.SetString("sysString2", System.DateTime.Now.ToBinary().ToString());
			temp2 = Convert.ToInt64 (PlayerPrefs.GetString("sysString2"));
			oldDate2=DateTime.FromBinary(temp2);
			oldDate2 = DateTime.FromBinary(temp2);
			difference2 = currentDate.Subtract(oldDate2);

			PlayerPrefs.SetInt ("NumRek",1);
			NumRek = 1;
			TextTime10Min.enabled = true;
			PlayerPrefs.SetInt ("StartBoostStar", 1);
			StartBoostStar = 1;
			NumC=1;
		}
		if (NumC == 0) {
			if (PlayerPrefs.GetInt ("NumRek") == 1) {
				ImageButRek.sprite = SpriteRek3;

				PlayerPrefs.SetString("sysString2", System.DateTime.Now.ToBinary().ToString());
				temp2 = Convert.ToInt64 (PlayerPrefs.GetString("sysString2"));
				oldDate2=DateTime.FromBinary(temp2);
				oldDate2 = DateTime.FromBinary(temp2);
				difference2 = currentDate.Subtract(oldDate2);

				PlayerPrefs.SetInt ("NumRek", 2);
				NumRek = 2;
				TextTime10Min.enabled = true;
				PlayerPrefs.SetInt ("StartBoostStar", 1);
				StartBoostStar = 1;
				NumC = 1;
			}
		}
		if (NumC == 0) {
			if (PlayerPrefs.GetInt ("NumRek") == 2) {
				ImageButRek.sprite = SpriteRek4;
				PlayerPrefs.SetInt ("NumRek",3);

				PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());
				temp = Convert.ToInt64 (PlayerPrefs.GetString("sysString"));
				oldDate=DateTime.FromBinary(temp);
				PlayerPrefs.SetString("sysString2", System.DateTime.Now.ToBinary().ToString());
				temp2 = Convert.ToInt64 (PlayerPrefs.GetString("sysString2"));
				oldDate2=DateTime.FromBinary(temp2);
				oldDate2 = DateTime.FromBinary(temp2);
				difference2 = currentDate.Subtract(oldDate2);

				NumRek = 3;
				TextTime10Min.enabled = false;
				TextTime.enabled = true;
			}
		}
	}


}
