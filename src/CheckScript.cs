/*
 * Marks the game lost when a joint on this object breaks before the AI car has crashed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class CheckScript : MonoBehaviour
{
    private void OnJointBreak(float breakForce)
    {
        if (!GameManager.Instance.isAiCarCrashed)
        {
            GameManager.Instance.GameStatus = "Loose";
            Allref.levelmanger.OnLevelCheck();
        }
    }
}
