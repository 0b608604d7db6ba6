/*
 * Pushes the attached rigidbody forward by thrust every physics step and prints its speed.
 */
using UnityEngine;

public class ForcingGiantBalls : MonoBehaviour {
	public float thrust;
	public Rigidbody rb;
	// Use this for initialization
	void Start () {

		rb = GetComponent<Rigidbody> ();
	}
	
	void FixedUpdate () {

		rb.AddForce (transform.forward * thrust);
		print ("performing = " + rb.velocity.magnitude);
	}
}
