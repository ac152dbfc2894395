/*
 * Builds the result screen after a run from values the gameplay scene left in PlayerPrefs: the
 * "GameOver" string picks the crash, time-up, skip or level-complete layout, and Earning, Time and
 * Coins fill its texts. Start adds this run's Earning to TotalEarning, advances UnlockedLevel
 * where the outcome allows, plays a clip from an AudioSource added at runtime, and may swap the
 * results for a rate-us dialog on every third level. Buttons work both through public handlers and
 * through a mouse raycast in Update. Either way, Next raises "Level" before loading GamePlay, so
 * the new scene reads the next level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// this Scripts One what to do game is over coditions...!
/// </summary>
public class GameOver : MonoBehaviour {
	public GameObject crash;
	public GameObject timeUp;
	public GameObject levelComplete;
	public GameObject buttons;

	public GameObject restartButton;
	public GameObject mainMenuButton;
	public GameObject nextButton;

	public GameObject loading;

	public Text earningTxt;
	public Text totalEarningTxt;
	public Text timeTxt;

	public GameObject levelSkippedDialog;
	public Text skippedLevelText;

	public GameObject NextButtonSkip;

	public GameObject dialogYesButton;
	public GameObject dialogNoButton;
	public GameObject dialog;

	public GameObject rateusnew;

	 public AudioClip levelCompleteClip;
	 public AudioClip gameOverClip;

	 AudioSource mAudioSource1;
	 AudioSource mAudioSource2;

	public GameObject LevleSkipped;

	/// <summary>
	/// Running total after this scene's Earning is added in Start. On a completed level it is also
	/// the amount shown in earningTxt.
	/// </summary>
	public int totalEarning;

	RaycastHit hit;
	Ray myRay;

	public Text coinstext;
	public GameObject coinsprite;

	/// <summary>
	/// this temp is use for calculation purpose
	/// </summary>
	public int level;

	void Awake()
	{

	}

	// Use this for initialization
	void Start () {
	
		// Resets the time scale because the skip dialog in gameplay sets it to 0 and loads this
		// scene without restoring it.
		Time.timeScale = 1;

		level =PlayerPrefs.GetInt ("Level");

		// This run's Earning is added to the stored total each time this scene starts. Crash,
		// time-up and skip store Earning as 0. Example: TotalEarning 300 plus Earning 150 stores 450.
		totalEarning = PlayerPrefs.GetInt ("TotalEarning") + PlayerPrefs.GetInt ("Earning");
		PlayerPrefs.SetInt ("TotalEarning", totalEarning);

		if (PlayerPrefs.GetString ("GameOver") == "TimeUp") {
			
			mAudioSource1 = gameObject.AddComponent<AudioSource>();
			mAudioSource1.clip = gameOverClip;
			mAudioSource1.Play ();
			timeUp.SetActive (true);
			// The coin counter and icon are switched on only for levels 4 to 8; on other levels
			// they keep the state the scene gave them.
			if(level==4||level==5||level==6||level==7||level==8)
			{
				coinstext.gameObject.SetActive(true);
				coinsprite.SetActive(true);
			}
			// Gameplay stores Time as 0 on time-up and crash, so this shows " 0 Sec".
			timeTxt.text = " " + PlayerPrefs.GetInt("Time") + " Sec";

			earningTxt.text = " $ 0";

			coinstext.text="0";
		}

		if (PlayerPrefs.GetString ("GameOver") == "LevelSkipped") {
			
			buttons.SetActive(false);

			// Skipping is handled only below level 30; at level 30 hiding the button panel is the
			// only change.
			if(PlayerPrefs.GetInt ("Level")<30)
			{
				mAudioSource1 = gameObject.AddComponent<AudioSource>();
				
				mAudioSource1.clip = levelCompleteClip;
				
				mainMenuButton.SetActive (false);
				
				restartButton.SetActive (false);

				timeTxt.gameObject.SetActive(false);
				earningTxt.gameObject.SetActive(false);
				
				mAudioSource1.Play ();
				skippedLevelText.text = "You Have Skip Level No " + PlayerPrefs.GetInt ("Level");
				
				// Unlocks one more level whichever level was skipped, e.g. UnlockedLevel 7 becomes
				// 8.
				PlayerPrefs.SetInt ("UnlockedLevel", PlayerPrefs.GetInt ("UnlockedLevel") + 1);
						levelSkippedDialog.SetActive (true);
					
						NextButtonSkip.SetActive (true);
			}
			
		}
		
		if (PlayerPrefs.GetString ("GameOver") == "Crash") {

			mAudioSource1 = gameObject.AddComponent<AudioSource>();
			
			mAudioSource1.clip = gameOverClip;
			
			mAudioSource1.Play ();
			crash.SetActive (true);
				if(level==4||level==5||level==6||level==7||level==8)
				{
					coinstext.gameObject.SetActive(true);
					coinsprite.SetActive(true);
				}
			timeTxt.text = " " + PlayerPrefs.GetInt("Time") + " Sec";
			earningTxt.text = " $ 0";
			coinstext.text="0";
		}

		if (PlayerPrefs.GetString ("GameOver") == "LevelComplete") {
			timeTxt.text = " " + PlayerPrefs.GetInt("Time") + " Sec";
			earningTxt.text = " $ " + totalEarning;
			coinstext.text=""+PlayerPrefs.GetInt("Coins");

			// Only completing the highest unlocked level opens the next one: UnlockedLevel 5 with
			// Level 5 becomes 6, while replaying Level 3 leaves it at 5.
			if (PlayerPrefs.GetInt ("UnlockedLevel") == PlayerPrefs.GetInt ("Level"))
			{
				
				PlayerPrefs.SetInt ("UnlockedLevel", PlayerPrefs.GetInt ("UnlockedLevel") + 1);
			}
			
			mAudioSource2 = gameObject.AddComponent<AudioSource>();
			
			mAudioSource2.clip = levelCompleteClip;
			
			mAudioSource2.Play ();
			// While RateUs is still 0, levels 3, 6, 9 and so on up to 30 hide the results and show
			// the rate-us dialog. The dialog handlers below restore the results.
			if(PlayerPrefs.GetInt("RateUs")==0&&PlayerPrefs.GetInt("Level")%3==0)
			{
				dialog.SetActive(true);
				
				restartButton.SetActive (false);
				
				mainMenuButton.SetActive (false);
				
				nextButton.SetActive (false);
				
				levelComplete.SetActive (false);

				earningTxt.gameObject.SetActive(false);
				
				totalEarningTxt.gameObject.SetActive(false);
				
				timeTxt.gameObject.SetActive(false);

				coinstext.gameObject.SetActive(false);
				coinsprite.SetActive(false);

			}
				// This block turns levelComplete and next back on, so the same rate-us test has to
				// run again after it to keep them hidden while the dialog is open.
				if(PlayerPrefs.GetInt("Level")<30)
				{
					levelComplete.SetActive (true);
					
					nextButton.SetActive (true);

					if(level==4||level==5||level==6||level==7||level==8)
					{
						coinstext.gameObject.SetActive(true);
						coinsprite.SetActive(true);
					}
					if(PlayerPrefs.GetInt("RateUs")==0&&PlayerPrefs.GetInt("Level")%3==0)
					{

						levelComplete.SetActive (false);
						
						nextButton.SetActive (false);
						
					}

				}
			
			// Level 30 is the last level: the completion banner shows without a next button.
			if(PlayerPrefs.GetInt("Level")==30)
			{
				
				levelComplete.SetActive (true);
				
				nextButton.SetActive (false);
			}

		}
		
	}




	void Update()
	{

		// Button clicks on 3D colliders cast a ray from the main camera through the pointer. They
		// act only when the left button is released over a hit.
		myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(myRay, out hit))
		{
			if(Input.GetMouseButtonUp(0))
			{
				buttonFunctions(hit);	
			}
		}

		// On Android, holding Home, Back or Menu sets "unityad" to 0.
		if (Application.platform == RuntimePlatform.Android) {
						if (Input.GetKey (KeyCode.Home) || Input.GetKey (KeyCode.Escape) || Input.GetKey (KeyCode.Menu)) {
								PlayerPrefs.SetInt ("unityad", 0);
								return;
						}
				}


	}

	public void Restart()
	{
		loading.SetActive (true);

		// Both branches wait the same two seconds behind the loading panel before loading
		// GamePlay.
		if (PlayerPrefs.GetInt ("Purchasing") == 1) {
						StartCoroutine (waitforLevelLoad11 ());
				} 
		else {
			StartCoroutine(waitforLevelLoad());
		}
	}

	public void MainMenu()
	{
		loading.SetActive (true);
		
		Application.LoadLevel ("Main Menu");
	}

	public void NextButton()
	{
		if (PlayerPrefs.GetInt ("Level") < 30) {
			
			loading.SetActive (true);
			
			// Level is raised before the delayed load so GamePlay starts on the next level. At
			// level 30 nothing happens.
			PlayerPrefs.SetInt ("Level", PlayerPrefs.GetInt ("Level") + 1);
						if (PlayerPrefs.GetInt ("Purchasing") == 1) {
								StartCoroutine (waitforLevelLoad11 ());
						} else {
								StartCoroutine (waitforLevelLoad ());
						}
			
			print ("CoRoutine...");
		}
		
	}
	#region LoadLevelMethod
	
	IEnumerator waitforLevelLoad()
	{
		yield return new WaitForSeconds(2f);
		print ("Next...");

		Application.LoadLevel("GamePlay");
		
		StopCoroutine (waitforLevelLoad ());
	}


	
	IEnumerator waitforLevelLoad11()
	{
		yield return new WaitForSeconds(2f);
		print ("Next...");
		
		Application.LoadLevel("GamePlay");
		
		StopCoroutine (waitforLevelLoad ());
	}
	#endregion

	/// <summary>
	/// This function does One what to do give button...
	/// </summary>
	/// <param name="mhit">Mhit.</param>
	void buttonFunctions(RaycastHit mhit)
	{
			// Restart and next load GamePlay, which reads the level from "Level".
			if (mhit.collider.gameObject == restartButton.gameObject) {
					loading.SetActive (true);
					Application.LoadLevel ("GamePlay");
			}
			
			if (mhit.collider.gameObject == mainMenuButton.gameObject) {
					loading.SetActive (true);
					Application.LoadLevel ("Main Menu");
			}
			// Same level-30 limit as NextButton, but this path loads at once without the
			// two-second wait.
			if (mhit.collider.gameObject == nextButton.gameObject && PlayerPrefs.GetInt ("Level") < 30) {
					loading.SetActive (true);
					PlayerPrefs.SetInt ("Level", PlayerPrefs.GetInt ("Level") + 1);
					Application.LoadLevel ("GamePlay");
			}
			if (mhit.collider.gameObject == dialogYesButton.gameObject) {
			}
			if (mhit.collider.gameObject == dialogNoButton.gameObject) {
			}
	}

		public void dialogyesbutton(){
				// Swaps the question dialog for the rating panel. The results stay hidden until
				// rateusnesnow or rateuslater restores them.
				rateusnew.SetActive (true);
				dialog.SetActive (false);
		}
		public void dialognobutton(){
				// Restores the result view the rate-us dialog hid. Next comes back only for a
				// completed level, so a skip or a failure never offers it.
				dialog.SetActive (false);
				restartButton.SetActive (true);
		
				mainMenuButton.SetActive (true);
				
				levelComplete.SetActive (true);

				earningTxt.gameObject.SetActive (true);
				
				totalEarningTxt.gameObject.SetActive (true);
				
				timeTxt.gameObject.SetActive (true);

				if(level==4||level==5||level==6||level==7||level==8)
				{
					coinstext.gameObject.SetActive(true);
					coinsprite.SetActive(true);
				}

				if (PlayerPrefs.GetString ("GameOver") == "LevelComplete") {

						nextButton.SetActive (true);

			    }
	}

		public void rateusnesnow(){
				// RateUs 1 stops the dialog from appearing on later third levels.
				PlayerPrefs.SetInt ("RateUs", 1);
				Application.OpenURL ("market://details?id=com.example.ridinggame");
				rateusnew.SetActive (false);
				restartButton.SetActive (true);
				
				mainMenuButton.SetActive (true);
				
				levelComplete.SetActive (true);

				earningTxt.gameObject.SetActive (true);
				
				totalEarningTxt.gameObject.SetActive (true);
				
				timeTxt.gameObject.SetActive (true);

				if(level==4||level==5||level==6||level==7||level==8)
				{
					coinstext.gameObject.SetActive(true);
					coinsprite.SetActive(true);
				}
				if (PlayerPrefs.GetString ("GameOver") == "LevelComplete") {
						
						nextButton.SetActive (true);
						
				}
		}
		public void rateuslater(){
				// Keeping RateUs at 0 lets the dialog come back on the next level divisible by 3.
				PlayerPrefs.SetInt ("RateUs", 0);
				
				rateusnew.SetActive (false);
				restartButton.SetActive (true);
				
				mainMenuButton.SetActive (true);
				
				levelComplete.SetActive (true);

				earningTxt.gameObject.SetActive (true);
				
				totalEarningTxt.gameObject.SetActive (true);
				
				timeTxt.gameObject.SetActive (true);

				if(level==4||level==5||level==6||level==7||level==8)
				{
					coinstext.gameObject.SetActive(true);
					coinsprite.SetActive(true);
				}

				if (PlayerPrefs.GetString ("GameOver") == "LevelComplete") {
						
						nextButton.SetActive (true);
						
				}
		}
	
}
