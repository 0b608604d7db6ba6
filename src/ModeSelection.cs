/*
 * Menu handlers that set the shared chained-mode flag, show the loading object, then load a scene
 * by build index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeSelection : MonoBehaviour {
    public GameObject Loading;
    public Button ChainMode;

    void Start()
    {
        if (Preferences.Instance.IsChainedOn == 1)
            ChainMode.interactable = true;
    }
    public void SelectMode(int modeIndex)
    {
        // Only index 0 clears chained mode; any other value, such as 1, sets it.
        if (modeIndex == 0)
            GameManager.Instance.isChainedMode = false;
        else
            GameManager.Instance.isChainedMode = true;
        Loading.SetActive(true);
        Application.LoadLevel(2);
    }

    public void Back()
    {
        Loading.SetActive(true);
        Application.LoadLevel(1);
    }
}
