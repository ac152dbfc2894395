/*
 * Runs one gameplay level. It counts down the level's time, turns the fraction left into an
 * earning tier, and ends the run by writing Earning, Time, Coins and a "GameOver" outcome to
 * PlayerPrefs before loading the Game Over scene. Start reads "Level" and "Vehicle" to set the
 * time limit, place the chosen truck at that level's spawn point and enable only that level's
 * parking point, then schedules help overlays to hide. Other code ends the run by setting
 * endPosition or gameOver, or by calling gameOverFunction. Pause, skip and restart buttons drive
 * isPause and Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// this script is use for GamePlay ScriptView...!
/// </summary>
public class HudCameraScript : MonoBehaviour {
  //this is a public member of class.
	public GameObject SkipLevelDialog;
	public Text timeText;

	public GameObject pauseMenu;

	public GameObject Truck;
	public GameObject Truck1;
	public GameObject Truck2;
	public GameObject Truck3;
	public GameObject Truck4;

	/// <summary>
	/// isPause freezes the countdown in gameCalculation, and endPosition set to true completes the
	/// level. gameOver marks a crash or time-up and stops the bar from updating.
	/// </summary>
	public bool isPause;
	public bool gameOver;
	public bool endPosition;

	TimeSpan remainTime;

	/// <summary>
	/// mytime is the time left in seconds; it comes from setLevelValues and is reduced every frame.
	/// totalTime keeps the starting value so timeBarValue runs from 1 down to 0.
	/// </summary>
	public float mytime;
	public float timeBarValue;
	public float totalTime;
	public int lifes;
	public int earning;

	RaycastHit hit;
	Ray myRay;

	Ray ray;
	public Touch touch;

	public GameObject parkingPoint;

	public GameObject spawnPoint;

	/// <summary>
	/// Child i of spawnPoint and child i of parkingPoint both belong to level i + 1.
	/// </summary>
	private List<GameObject> parkingPoints = new List<GameObject>();

	private List<GameObject> spawnPoints = new List<GameObject>();

	bool consumeLifeFlag;

	public GameObject Loading;

	/// <summary>
	/// skip button...
	/// </summary>
	public GameObject skipBtn;
	public GameObject help;
	public GameObject racehelp;
	public GameObject brakehelp;
	public GameObject tilthelp;

	public GameObject schoolhelp;
	public GameObject officehelp;
	public GameObject homehelp;
	public GameObject hospitalhelp;
	public GameObject dinnerhelp;
	public GameObject Coinssprite;

	
	void Awake()
	{
		
	}

	// Use this for initialization
	void Start () {
		
		Time.timeScale=1;
		
		gameOver = false;

		// Truck is reassigned further down in Start, but this coroutine reads Truck only after its
		// 2-second wait, so it frees the vehicle that was chosen.
		StartCoroutine (unfreezvehicles ());
		StartCoroutine (freeonxaxis ());
		if(PlayerPrefs.GetInt("Level")==1)
		{
			help.SetActive(true);
			
			StartCoroutine (helpfn ());
			
			racehelp.SetActive(true);
			
			brakehelp.SetActive(true);
			
			tilthelp.SetActive(true);

			StartCoroutine(helpanimfn());
		}

		// The screen stays on during play.
		Screen.sleepTimeout=SleepTimeout.NeverSleep;

		// Recomputed every frame in Update from mytime, which setLevelValues sets below.
		remainTime = TimeSpan.FromSeconds (mytime);

		//set A game Objects set fro parking and spowing Point...
		for (int i = 0; i < spawnPoint.transform.childCount; i++) {
			// parkingPoint needs at least as many children as spawnPoint, since both are read with
			// the same index.
			spawnPoints.Add(spawnPoint.transform.GetChild(i).gameObject);
			parkingPoints.Add(parkingPoint.transform.GetChild(i).gameObject);
		}
		setLevelValues ();
		
		totalTime = mytime;
		timeBarValue = 1;

		consumeLifeFlag = true;
		Truck1.SetActive (false);
		Truck2.SetActive (false);
		Truck3.SetActive (false);
		Truck4.SetActive (false);
		// Values other than 1 to 4 keep the Truck assigned in the scene.
		if (PlayerPrefs.GetInt ("Vehicle") == 1) {
			Truck=Truck1;
		}
		if (PlayerPrefs.GetInt ("Vehicle") == 2) {
			Truck=Truck2;
		}
		if (PlayerPrefs.GetInt ("Vehicle") == 3) {
			Truck=Truck3;
		}
		if (PlayerPrefs.GetInt ("Vehicle") == 4) {
			Truck=Truck4;
		}
		// Level n uses the spawn and parking children at index n - 1, so level 1 uses child 0.
		int levelNum = PlayerPrefs.GetInt ("Level");

		///Setting spawn position...
		Truck.transform.position = spawnPoints[levelNum - 1].transform.position;
		
		///Setting Rotation of spawing position...
		Truck.transform.rotation = spawnPoints[levelNum - 1].transform.rotation;

		Truck.SetActive (true);

		///Ennabling One parking Point According to level...
		for (int i = 0; i < parkingPoints.Count; i++) {
			parkingPoints[i].SetActive(false);
		}
		parkingPoints[levelNum - 1].SetActive(true);

		// Level ranges pick one destination hint, which the named method hides after 3 seconds:
		// 9–15 school, 16–18 office, 19–21 home, 22–27 hospital, 28–30 dinner.
		if(levelNum==9||levelNum==10||levelNum==11||levelNum==12||levelNum==13||levelNum==14||levelNum==15)
		{

			schoolhelp.SetActive(true);

			Invoke("schoolhelpfn",3);
		}

		if(levelNum==16||levelNum==17||levelNum==18)
		{
			Invoke("officehelpfn",3);
			officehelp.SetActive(true);
		}
		if(levelNum==19||levelNum==20||levelNum==21)
		{
			Invoke("homehelpfn",3);
			homehelp.SetActive(true);
		}
		if(levelNum==22||levelNum==23||levelNum==24||levelNum==25||levelNum==26||levelNum==27)
		{
			
			Invoke("hospitalfn",3);
						hospitalhelp.SetActive(true);
		}
		if(levelNum==28||levelNum==29||levelNum==30)
		{

			Invoke("dinner",3);
			dinnerhelp.SetActive(true);
		}


	}

	void Update()
	{
		remainTime = TimeSpan.FromSeconds (mytime);
		gameCalculation ();

			timeText.text = " "+mytime.ToString ();





		// TimeSpan text is hh:mm:ss, plus a fraction when there is one. 250.3 seconds gives
		// "00:04:10.3000000", so Substring(4,4) shows "4:10"; at 45 seconds, Substring(6,2) shows
		// "45".
		if (remainTime >  TimeSpan.FromSeconds(60)){
			timeText.text = " " + remainTime.ToString().Substring(4,4);
		}
		else{
			timeText.text = " " + remainTime.ToString().Substring(6,2) + " Sec";
		}
	}


	//-----------------------make the game as event basis function starts from here-----------------------
	//**important each function of scipt is mentioned with uses  

	/// <summary>
	/// This function is use to decrement the scale of bar 
	/// uptill it compelete empety and tigger game over screen 
	/// it also use to calculaet earning and time
	/// </summary>
	public void gameCalculation(){
		if (!isPause) {			
			mytime = mytime - Time.deltaTime;
					
									if(!gameOver)
									{
										// Fraction of the level time left, e.g. 80 of 200 seconds
										// gives about 0.4. It stays fixed once gameOver is set.
										timeBarValue=(mytime-Time.deltaTime)/totalTime;
									}
		}
		
		// Level complete: the current earning tier, the coin count from RayCastController and the
		// whole seconds left are stored for the Game Over scene.
		if (endPosition&&!gameOver)
		{
			
			PlayerPrefs.SetInt ("Earning", earning);
			PlayerPrefs.SetInt("Coins",RayCastController.Coins);
			PlayerPrefs.SetInt ("Time", (int)mytime);
			
			PlayerPrefs.SetString ("GameOver", "LevelComplete");
			
			Application.LoadLevel ("Game Over");
		}
		
		// An empty bar sets gameOver and reports TimeUp. A gameOver set elsewhere while time is
		// left is reported as Crash.
		if (timeBarValue <= 0)
		{
			gameOver = true;
			
			PlayerPrefs.SetInt ("Earning", 0);
			PlayerPrefs.SetInt ("Time", 0);
			
			PlayerPrefs.SetString ("GameOver", "TimeUp");
			Application.LoadLevel ("Game Over");
		}
		
		else if (gameOver)
		{
			
			PlayerPrefs.SetString ("GameOver", "Crash");
			
			PlayerPrefs.SetInt ("Earning", 0);
			PlayerPrefs.SetInt ("Time", 0);
			
			Application.LoadLevel ("Game Over");
			
		}


		// Earning tiers by fraction left: 0.5 and above pays 150, 0.3 to 0.5 pays 120, and
		// anything above 0 pays 90. A boundary value matches two tests and the later one wins, so
		// exactly 0.5 pays 120 and exactly 0.3 pays 90.
		if (timeBarValue <= 2.9f && timeBarValue >= 0.5f)
		{
			earning = 150;
		}
		
		if (timeBarValue <= 0.5f && timeBarValue >= 0.3f)
		{
			earning = 120;
		}
		
		if (timeBarValue <= 0.3f && timeBarValue > 0f)
		{
			earning = 90;
		}
		
		if (timeBarValue <= 0f)
		{
			earning = 0;
		}
	}

	/// <summary>
	/// Gives the same Crash result as setting gameOver, but loads Game Over at once instead of on
	/// the next gameCalculation.
	/// </summary>
	public void gameOverFunction() //when vehicles Crashed.
	{
		gameOver = true;
		PlayerPrefs.SetInt ("Earning", 0);
		PlayerPrefs.SetInt ("Time", 0);
		
		PlayerPrefs.SetString ("GameOver", "Crash");
		
		Application.LoadLevel ("Game Over");
	}

	public void pauseFunction()
	{
		isPause=true;
		pauseMenu.SetActive (true);
	}

	public void resumeFunction()
	{
		isPause =false;
		pauseMenu.SetActive (false);
	}

	private void setLevelValues()
	{
		// Time limits in seconds by level: 300 for 0, 200 for 1–4, 230 for 5–8, 260 for 9–10, 360
		// for 11–19, 380 for 20–27 and 400 for 28–30. Any other level leaves mytime as set in the
		// scene.
		switch (PlayerPrefs.GetInt("Level"))
		{
		case 0:
			mytime = 300f;
			lifes = 10;
			break;
			
		case 1:
			mytime = 200f;
			lifes = 3;
			break;
			
		case 2:
			mytime = 200f;
			lifes = 3;
			break;
			
		case 3:
			mytime = 200f;
			lifes = 3;
			break;

		case 4:
			mytime = 200f;
			lifes = 3;
			break;

		case 5:
			mytime = 230f;
			lifes = 3;
			break;

		case 6:
			mytime = 230f;
			lifes = 3;
			break;

		case 7:
			mytime = 230f;
			lifes = 3;
			break;

		case 8:
			mytime = 230f;
			lifes = 3;
			break;

		case 9:
			mytime = 260f;
			lifes = 3;
			break;
		
		case 10:
			mytime = 260f;
			lifes = 3;
			break;
		
		case 11:
			mytime = 360f;
			lifes = 3;
			break;
		
		case 12:
			mytime = 360f;
			lifes = 3;
			break;
		
		case 13:
			mytime = 360f;
			lifes = 3;
			break;
		case 14:
			mytime = 360f;
			lifes = 3;
			break;
		case 15:
			mytime = 360f;
			lifes = 3;
			break;

		case 16:
			mytime = 360f;
			lifes = 3;
			break;

		case 17:
			mytime = 360f;
			lifes = 3;
			break;

		case 18:
			mytime = 360f;
			lifes = 3;
			break;
		case 19:
			mytime = 360f;
			lifes = 3;
			break;

		case 20:
			mytime = 380f;
			lifes = 3;
			break;

		case 21:
			mytime = 380f;
			lifes = 3;
			break;

		case 22:
			mytime = 380f;
			lifes = 3;
			break;

		case 23:
			mytime = 380f;
			lifes = 3;
			break;

		case 24:
			mytime = 380f;
			lifes = 3;
			break;

		case 25:
			mytime = 380f;
			lifes = 3;
			break;

		case 26:
			mytime = 380f;
			lifes = 3;
			break;

		case 27:
			mytime = 380f;
			lifes = 3;
			break;

		case 28:
			mytime = 400f;
			lifes = 3;
			break;

		case 29:
			mytime = 400f;
			lifes = 3;
			break;

		case 30:
			mytime = 400f;
			lifes = 3;
			break;
		}
	}


	public void PauseBtnFun()
	{
		// Time scale 0 also stops physics and timed waits and Invokes until ResumeFun sets it back
		// to 1.
		Time.timeScale = 0;
		pauseFunction ();

	}

	public void MainMenuFun()
	{

		Time.timeScale = 1;
		
		Application.LoadLevel("Main Menu");
	}

	public void ResumeFun()
	{
		resumeFunction ();

		Time.timeScale = 1;
	}

	public void skipLevelButtonClick()
	{
		// The dialog pauses both the countdown and the game. No undoes both; Yes leaves the time
		// scale at 0 for the Game Over scene to reset.
		isPause = true;
		
		Time.timeScale = 0;
		SkipLevelDialog.SetActive (true);
	}
	
	public void skipLevelyesButton()
	{
		// A skip records no earning, and the Game Over scene then unlocks one more level.
		PlayerPrefs.SetString ("GameOver", "LevelSkipped");
		PlayerPrefs.SetInt ("Earning", 0);
		Application.LoadLevel ("Game Over");
	}
	
	public void skipLevelNoButton()
	{
		Time.timeScale = 1;
		
		SkipLevelDialog.SetActive (false);
		
		resumeFunction ();
	}

	public void RestartFun()
	{

		// Both branches wait two seconds behind the loading panel, then reload GamePlay with the
		// same "Level".
		Time.timeScale = 1;

		Loading.SetActive (true);
				if (PlayerPrefs.GetInt ("Purchasing") == 1) {
						StartCoroutine (wait11 ());
				} else {
						StartCoroutine (wait ());
				}


	}
	#region LoadLevelMethod	
	IEnumerator wait()
	{
		
		yield return new WaitForSeconds(2f);
	
		Application.LoadLevel("GamePlay");
		
		StopCoroutine (wait ());
	}
	
	
	
	IEnumerator wait11()
	{
		
		yield return new WaitForSeconds(2f);
		
		Application.LoadLevel("GamePlay");
		
		StopCoroutine (wait ());
	}
	#endregion

	#region HelpMethod
	IEnumerator unfreezvehicles()
	{
		yield return new WaitForSeconds(2f);

		// Clears every Rigidbody constraint on the truck 2 seconds after the level starts, so from
		// then on it moves and rotates freely.
		Truck.GetComponent<Rigidbody>().constraints=RigidbodyConstraints.None;

		StopCoroutine (unfreezvehicles ());
	}
	
	IEnumerator helpfn()
	{
		yield return new WaitForSeconds(3f);
		
		help.SetActive(false);
		
		StopCoroutine (helpfn ());
	}
	IEnumerator freeonxaxis()
	{

		yield return new WaitForSeconds(3f);
		
		StopCoroutine (freeonxaxis ());
	}

	/// <summary>
	/// Level 1 only: the three control hints stay for 7 seconds, while the general help panel goes
	/// after 3.
	/// </summary>
	IEnumerator helpanimfn()
	{
		yield return new WaitForSeconds(7f);
		
		tilthelp.SetActive(false);
		
		racehelp.SetActive(false);
		
		brakehelp.SetActive(false);
		
		StopCoroutine (helpanimfn ());
	}

	#endregion
	#region helpDialog
	/// <summary>
	/// These are the targets of the Invoke calls in Start, which name them as strings, so renaming
	/// one breaks that call without a compile error.
	/// </summary>
	public void schoolhelpfn()
	{
		schoolhelp.SetActive(false);
	}
	public void officehelpfn()
	{
		officehelp.SetActive(false);
	}
	public void homehelpfn()
	{
		homehelp.SetActive(false);
	}
	public void hospitalfn()
	{
		hospitalhelp.SetActive(false);
	}
	public void dinner()
	{
		dinnerhelp.SetActive(false);
	}

	#endregion
}
