using UnityEngine;

/// <summary>
/// this script is use for Vehicle Ray Casting...!
/// it counts the coins under the vehicle and tells the hud when the parking point is reached.
/// </summary>
public class RayCastController : MonoBehaviour {

	public static int Coins;

	public HudCameraScript hudCameraScript;

	RaycastHit hit;

	// Use this for initialization
	void Start () {
		Coins = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// The ray goes straight down from the vehicle; a coin is counted once, because it is hidden.
		if (Physics.Raycast (new Ray (transform.position, Vector3.down), out hit)) {
			if (hit.collider.tag == "Coin") {
				Coins++;
				hit.collider.gameObject.SetActive (false);
			}
			if (hit.collider.tag == "Finish") {
				hudCameraScript.endPosition = true;
			}
		}
	}
}
