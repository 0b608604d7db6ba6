// Stands in for the car-controller package (RCC): only the members the scripts call, no driving.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour {
	public bool useNOS;
	public float engineSoundLevel = 1;

	public void ApplyEngineSound (float input) { engineSoundLevel = input; }
}

public class RCC_AICarController : MonoBehaviour { }

public class RCC_Camera : MonoBehaviour {
	public Transform playerCar;

	public void SetPlayerCar (GameObject player) { playerCar = player.transform; }
}

public class RCC_Settings {
	private static RCC_Settings instance;
	public bool useSteeringWheelForSteering;

	public static RCC_Settings Instance{
		get{
			if (instance == null) {
				instance = new RCC_Settings ();
			}
			return instance;
		}
	}
}
