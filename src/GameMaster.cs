/*
 * Drives a round while it is not over: each frame it spawns food and pillows as children of the
 * spawner, adds timed points to the static score, shows the score and raises the environment
 * speed. Speed is shared through the static speed fields of FoodController, PillowController and
 * ScrollEnvironment, which Start resets to startSpeed. Controller calls AddScore when food is
 * caught and GameOver when it rises too high, after which Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMaster : MonoBehaviour {

	public static int score;
	public float startPos, startSpeed, speedChangeTime, doubleScoreTime;
	public Transform spawner;
	public GameObject food, pillow;
	public float foodSpawnTime, pillowSpawnTime;
	
	private int HighScore, increment;
	private bool doubling, gameOver;
	float incrementTime, incrementChangeTime, doubleTime;
	
	private float lastPillowSpawnTime, lastFoodSpawnTime, 
					   lastSpeedIncreaseTime;
	private float dRatio = 0.5f;

	private GameObject lastObject;

	public GameObject gameoverUI, backbtnUI;
	public Text scoreUI;

	// Use this for initialization
	void Start () {
		FoodController.speed = startSpeed;
		PillowController.speed = startSpeed;

		score = 0;
		increment = 1;

		lastFoodSpawnTime = 0;
		lastPillowSpawnTime = 0;
		lastSpeedIncreaseTime = 0;

		incrementChangeTime = 0;
		incrementTime = 0;

		gameOver = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!gameOver)
		{
			Spawn();
			IncreaseScore();

			scoreUI.text = score + "";

			IncreaseEnvironmentSpeed();
		}
	}

	// Spawns food / pillow at required time intervals
	void Spawn()
	{
		if (Time.time - lastFoodSpawnTime >= foodSpawnTime)
		{
			// lastObject is shared by food and pillows, so nothing spawns until the previous
			// object is more than 1.2 units from the spawner's height.
			if (lastObject == null || Mathf.Abs(lastObject.transform.position.y - spawner.position.y) > 1.2f)
			{
				Vector3 rand = new Vector3(Random.Range(-startPos, startPos), 0, 0);
				lastObject = Instantiate(food, spawner.position + rand, spawner.rotation);
				lastObject.transform.parent = spawner;
				lastFoodSpawnTime = Time.time;

				// The food interval shrinks by 0.05 per spawn until it reaches 3.5 or below.
				if (foodSpawnTime > 3.5f)
				{
					foodSpawnTime -= 0.05f;
				}
			}
		}

		if (Time.time - lastPillowSpawnTime >= pillowSpawnTime)
		{
			if (lastObject == null || Mathf.Abs(lastObject.transform.position.y - spawner.position.y) > 1.2f)
			{
				// Pillows only appear at the two outer positions, while food lands anywhere
				// between them.
				float[] lanes = new float[]{-startPos, startPos};
				lastObject = Instantiate(pillow, new Vector3(lanes[Random.Range(0, 2)], spawner.position.y, spawner.position.z), spawner.rotation);
				lastObject.transform.parent = spawner;
				lastPillowSpawnTime = Time.time;

				if (pillowSpawnTime > 1f)
				{
					pillowSpawnTime -= 0.05f;
				}
			}
		}
	}

	// Regular score increment / Doubling
	void IncreaseScore()
	{
		if (Time.time - incrementChangeTime >= 10)
		{
			increment += 1;
			incrementChangeTime = Time.time;
		}
		// Points come every 0.2 seconds; after 20 seconds increment is 3, so each tick adds 3, or
		// 6 while doubling.
		if (Time.time - incrementTime >= 0.2f)
		{
			if (doubling)
			{
				score += increment * 2;
			} else
			{
				score += increment;
			}
			incrementTime = Time.time;
		}
		if (doubling && Time.time - doubleTime > doubleScoreTime)
		{
			doubling = false;
		}
	}

	// Increases downwards speed at required time intervals
	void IncreaseEnvironmentSpeed () 
	{
		if (Time.time - lastSpeedIncreaseTime >= speedChangeTime)
		{
			if (ScrollEnvironment.speed < 20)
			{
				// Each speed grows by dRatio of itself, so 10 at a ratio of 0.5 becomes 15.
				ScrollEnvironment.speed += ScrollEnvironment.speed * dRatio;
			}

			if (PillowController.speed < 16)
			{
				PillowController.speed += PillowController.speed * dRatio;
			}

			if (FoodController.speed < 16)
			{
				FoodController.speed += FoodController.speed * dRatio;
			}

			// While above 0.1 the ratio drops by 0.05 to 0.1 per step, so later increases are
			// smaller and the ratio stays above zero.
			if (dRatio > 0.1f)
			{
				dRatio -= (Random.Range(0.05f, 0.1f));
			}

			lastSpeedIncreaseTime = Time.time;
			if (speedChangeTime <= 15)
				speedChangeTime += 0.8f;
		}
	}

	// Score manipulators
	public void AddScore (int s) {
		score += s;
	}
	public void StartDoubling () {
		doubling = true;
		doubleTime = Time.time;
	}

	// Game Over 
	public void GameOver()
	{
		gameOver = true;
		gameoverUI.SetActive(true);
		if (UIMaster.highScore < score) 
		{
			UIMaster.highScore = score;
		}
		backbtnUI.SetActive(true);
	}

	// Back Button
	public void BackButton () {
		Application.LoadLevel (0);
	}
}
