using UnityEngine;

public class BusSelection : MonoBehaviour {
	// 1-based: LevelManager.SpawnPlayer shows PlayerMain's child vehcileNumber - 1.
	public static int vehcileNumber = 1;
}
