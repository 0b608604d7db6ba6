/*
 * Wrecks this AI car the first time it hits an object tagged "giantBalls": it flags the crash on
 * GameManager, stops its controllers, spawns an explosion, plays the shared Allref blast sound and
 * throws the listed parts loose.
 */
using UnityEngine;

public class AIexplosion : MonoBehaviour
{
    public GameObject Explosion;
    public GameObject[] carPart;
    /// <summary>
    /// Set on the first hit so later collisions cannot replay the wreck.
    /// </summary>
    bool isdead = false;
    private void OnCollisionEnter(Collision collision)
    {
       
        if(collision.transform.tag=="giantBalls" && isdead==false)
        {
            GameManager.Instance.isAiCarCrashed = true;
            GetComponent<RCC_AICarController>().enabled = false;
            GetComponent<RCC_CarControllerV3>().enabled = false;
            // A kinematic body ignores forces, so the car stays where it crashed.
            GetComponent<Rigidbody>().isKinematic = true;
            isdead = true;          
            GetComponent<RCC_CarControllerV3>().useNOS = false;
            GetComponent<RCC_CarControllerV3>().ApplyEngineSound(0f);
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
            GameObject Explode = Instantiate(Explosion, this.transform.position, this.transform.rotation);
            Explode.SetActive(true);
            Allref.FXCarBlast.Play();
            foreach(GameObject Part in carPart)
            {
                Part.transform.parent = null;
                Part.GetComponent<MeshCollider>().enabled = true;
                Part.GetComponent<Rigidbody>().isKinematic = false;
                // Every part gets the same push, 3000 up plus 3000 along world X.
                Part.GetComponent<Rigidbody>().AddForce((Vector3.up * 3000) + (Vector3.right*3000));
            }
        }
    }
}
