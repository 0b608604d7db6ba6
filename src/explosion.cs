/*
 * Wrecks the car this script sits on when it hits an object tagged giantBalls. The car controller
 * stops, time slows to a tenth, a camera animation and explosion play, and the listed parts fly
 * off. Two seconds later stopCamAnim marks the level lost through LevelManager.OnLevelCheck, and
 * one second after that the RCC camera returns.
 */
using UnityEngine;
using System.Collections;

public class explosion : MonoBehaviour
{
	public GameObject Explosion;
	public GameObject[] carPart ;
	bool isdead;
	void Start()
	{		if (GameManager.Instance.isChainedMode) {						Debug.Log("jkbsdbbfbksdjn");			Allref.rcccameraObj.GetComponent<RCC_Camera>().SetPlayerCar(gameObject);		}	}
	void OnCollisionEnter(Collision collision){
		
		// isdead makes the crash run once per car, even if it touches several balls.
		if(collision.transform.tag == "giantBalls" && !isdead ){

			GetComponent<RCC_CarControllerV3> ().enabled = false;
			GetComponent<Rigidbody> ().isKinematic = true;

			// Timechange waits 0.5 scaled seconds, then adds 0.1 every 0.1 scaled seconds until
			// timeScale reaches at least 1, about nine steps from 0.1.
			Time.timeScale = 0.1f;
			if (!isdead) {
				StartCoroutine (Timechange ());
			}
			isdead = true;
			GetComponent<RCC_CarControllerV3> ().useNOS = false;
			GetComponent<RCC_CarControllerV3> ().ApplyEngineSound (0);
			gameObject.transform.GetChild (0).gameObject.SetActive (true);
			Allref.rcccamera.SetActive (false);
			if (GameManager.Instance.isChainedMode) {
				GameObject.FindGameObjectWithTag ("Player").transform.Find ("Camera").gameObject.GetComponent<Camera> ().enabled = true;
				GameObject.FindWithTag ("Player").transform.Find ("Camera").gameObject.GetComponent<Animator> ().Play ("CamAnim");
			} else {
				// currentCar is 1-based and set by LevelManager per level band.
				Allref.CarCameras [GameManager.Instance.currentCar - 1].SetActive (true);
				Allref.CarCameras [GameManager.Instance.currentCar - 1].GetComponent<Animator> ().Play ("CamAnim");
			}
			StartCoroutine (stopCamAnim());
			GameObject exp = Instantiate (Explosion, transform.position, transform.rotation);
			exp.SetActive (true);
			Allref.FXCarBlast.Play ();
			foreach (GameObject part in carPart){
				// Each part is unparented so it moves on its own, then gets its collider and
				// physics back and a push of 3000 up and 3000 right.
				part.transform.parent = null;

				part.GetComponent<MeshCollider> ().enabled = true;
				part.GetComponent<Rigidbody> ().isKinematic = false;
				part.GetComponent<Rigidbody> ().AddForce(Vector3.up*3000+  Vector3.right*3000);

			}

		}
	}	IEnumerator stopCamAnim()	{		yield return new WaitForSeconds (2f);		GameManager.Instance.GameStatus = "Loose";		Allref.levelmanger.OnLevelCheck ();		yield return new WaitForSeconds (1f);		if (GameManager.Instance.isChainedMode) {			GameObject.FindGameObjectWithTag ("Player").transform.Find ("Camera").gameObject.GetComponent<Camera> ().enabled = false;		} else {			Allref.CarCameras [GameManager.Instance.currentCar - 1].SetActive (false);		}		Allref.rcccamera.SetActive (true);	}
	IEnumerator Timechange()

	{
		Debug.Log ("Time scale is run");
		yield return new WaitForSeconds (0.5f);

		while (Time.timeScale < 1) {
			Time.timeScale +=0.1f;
			yield return new WaitForSeconds (0.1f);

			Debug.Log (Time.timeScale);
		}
	}



}
