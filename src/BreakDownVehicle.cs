using UnityEngine;

public class BreakDownVehicle : MonoBehaviour {
	int count;

	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	/// <summary>
	/// this function create Effect if vehicle hits obstables...!
	/// almostly used in level 2...
	/// </summary>
	/// <param name="other">Other.</param>
	void OnCollisionEnter(Collision other)
	{
		// Only colliders tagged "Hardle" count; the effect must be this vehicle's first child.
		if (other.collider.tag == "Hardle") 
		{
			transform.GetChild(0).gameObject.SetActive(true);
		}
	}
}
