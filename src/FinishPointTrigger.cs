/*
 * Handles objects entering a trigger in one of two modes set by toEnd: as a finish line it reports
 * player arrivals or an AI arrival to the level manager, and otherwise it activates the second
 * giant balls when a player passes.
 */
using UnityEngine;

public class FinishPointTrigger : MonoBehaviour
{
    /// <summary>
    /// False turns this into a point that only releases the second giant balls.
    /// </summary>
    public bool toEnd=true;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerEnter(Collider col)
    {
        if (toEnd == true)
        {
            if (col.tag == "Player1")
            {
                // Drops the game to a fifth of normal speed.
                Time.timeScale = 0.2f;

                Allref.levelmanger.Objectives -= 1;
                Allref.levelmanger.OnLevelCheck();
            }

            if (col.tag == "Player")
            {
                Time.timeScale = 0.2f;
                Allref.levelmanger.Objectives -= 1;
                Allref.levelmanger.OnLevelCheck();
            }
            if (col.tag == "AICar")
            {
                // The status is set before OnLevelCheck so the check sees the loss.
                GameManager.Instance.GameStatus = "Loose";
                Allref.levelmanger.OnLevelCheck();
            }
        }

        if (toEnd == false)
        {
            if (col.tag == "Player1")
            {
               
                foreach (GameObject SG in Allref.SecondGiantBalls)
                {
                    SG.SetActive(true);
                }
            }

            if (col.tag == "Player")
            {
                foreach (GameObject SG in Allref.SecondGiantBalls)
                {
                    SG.SetActive(true);
                }
            }
        }
        
    }
}
