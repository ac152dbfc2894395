/*
 * Stores a graphics quality choice in PlayerPrefs under "quality" (0 high, 1 medium, 2 low),
 * applies it through QualitySettings and shows the matching one of three images. Start reapplies
 * the stored choice and opens the settings panel on first launch.
 */
using UnityEngine;

public class qualitysetting : MonoBehaviour {

	void Start () 
	{

		// A missing key reads as 0, so the panel opens only until the flag is saved as 1.
		if (PlayerPrefs.GetInt ("settingpannel") == 0) {
			settingpannel.SetActive (true);
			PlayerPrefs.SetInt ("settingpannel", 1);
		}

		// A first launch therefore gets high quality; stored values outside 0–2 change nothing.
		if (PlayerPrefs.GetInt ("quality") == 0) {
			highimage.SetActive (true);
			lowimage.SetActive (false);
			mediumimage.SetActive (false);
			// The argument is an index into the project's quality level list.
			QualitySettings.SetQualityLevel (6);
		}

		if (PlayerPrefs.GetInt ("quality") == 1) {
			mediumimage.SetActive (true);
			lowimage.SetActive (false);
			highimage.SetActive (false);
			QualitySettings.SetQualityLevel (3);
		}
		if (PlayerPrefs.GetInt ("quality") == 2){
			lowimage.SetActive (true);
			mediumimage.SetActive (false);
			highimage.SetActive (false);
			QualitySettings.SetQualityLevel (2);
		}

	}

	public GameObject lowimage;
	public GameObject mediumimage;
	public GameObject highimage;
	public GameObject settingpannel;

	public void QualityHigh()
	{
		// Saved so the next Start reapplies this choice.
		PlayerPrefs.SetInt ("quality", 0);
		highimage.SetActive (true);
		lowimage.SetActive (false);
		mediumimage.SetActive (false);
		QualitySettings.SetQualityLevel (6);

	}
	public void QualityMedium()
	{
		PlayerPrefs.SetInt ("quality", 1);
		mediumimage.SetActive (true);
		lowimage.SetActive (false);
		highimage.SetActive (false);
		QualitySettings.SetQualityLevel (3);

	}
	public void QualityLow()
	{
		PlayerPrefs.SetInt ("quality", 2);
		lowimage.SetActive (true);
		mediumimage.SetActive (false);
		highimage.SetActive (false);
		QualitySettings.SetQualityLevel (2);
	}
	public void settingButton()
	{
		settingpannel.SetActive (true);

	}
	public void settingcross()
	{
		settingpannel.SetActive (false);
	}
}
