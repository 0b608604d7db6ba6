/*
 * Lazily created single shared instance holding cross-scene game state; as a plain class it is not
 * reset when Unity loads a scene.
 */
using UnityEngine;

public class GameManager {
	private static GameManager instance;
	public int CurrentLevel = 1;
	public int currentCar = 1;
	public string GameStatus;
	public int SessionStatus;
	public string leaderBoardID;
	public bool IsGameStart;
	public bool isChainedMode;
	public bool isAiCarCrashed;

	private GameManager(){}

	public static GameManager Instance{
		get{
			if (instance == null) {
				instance = new GameManager ();			}
			return instance;
		}

	}
}
