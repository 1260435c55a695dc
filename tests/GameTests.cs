/*
 * Drives the game through the stub engine with xUnit: each test launches a level from
 * Program.levels, sets Input or calls Program.Click, steps Application.Frame, and checks active
 * objects found by name, their positions and static scores. Engine, input and scores are static,
 * so each test starts with Launch, which clears objects and input, and compares scores to values
 * it read itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so the tests that share the engine's static state run one at a time
public class GameTests {

	/// <summary>
	/// One frame's time, equal to Time.deltaTime, so a tolerance of n * Step is one frame's move at
	/// speed n.
	/// </summary>
	const float Step = 1 / 60f;

	static void Run (int frames) {
		for (int i = 0; i < frames; i++)
			Application.Frame();
	}

	// At most 20 s of frames, so a broken job fails instead of hanging
	static void RunWhile (System.Func<bool> going) {
		for (int i = 0; i < 1200 && going(); i++)
			Application.Frame();
	}

	// The game level from a fresh start, one frame run
	static GameMaster StartGame (bool spawning) {
		Application.Launch(Program.levels, 1);
		GameMaster master = GameObject.Find("GameMaster").GetComponent<GameMaster>();
		// Spawn times of 1000 s keep any food or pillow from appearing within a test.
		if (!spawning)
			master.foodSpawnTime = master.pillowSpawnTime = 1000;
		Run(1);
		return master;
	}

	static Vector3 PlayerAt () {
		return GameObject.Find("Player").transform.position;
	}

	[Fact]
	public void MenuTogglesCreditsShowsHighScoreAndPlays () {
		Application.Launch(Program.levels, 0);
		Program.Click("CreditsButton");
		Assert.NotNull(GameObject.Find("Credits"));
		Assert.Null(GameObject.Find("PlayButton"));
		Program.Click("CreditsButton");
		Assert.Null(GameObject.Find("Credits"));
		Assert.NotNull(GameObject.Find("PlayButton"));

		UIMaster.highScore = 42;
		Run(1);
		Assert.Equal("42", GameObject.Find("HighScore").GetComponent<Text>().text);

		Program.Click("PlayButton");
		Run(1);
		Assert.Null(GameObject.Find("Menu"));
		Assert.NotNull(GameObject.Find("GameMaster"));
	}

	[Fact]
	public void SteeringStopsAtTheBounds () {
		StartGame(false);
		Input.keys.Add(KeyCode.Space);
		Run(120);
		// Space moves right, no input moves left and a touch moves right again; 120 frames are 2
		// s, and the bound may be passed by one frame's move at the player's speed 2.
		Assert.InRange(PlayerAt().x, 1.2f, 1.2f + 2 * Step + 0.001f);
		Input.keys.Clear();
		Run(120);
		Assert.InRange(PlayerAt().x, -1.2f - 2 * Step - 0.001f, -1.2f);
		Input.touchCount = 1;
		Run(120);
		Assert.InRange(PlayerAt().x, 1.2f, 1.2f + 2 * Step + 0.001f);
	}

	[Fact]
	public void FoodAndPillowsSpawnRiseAndGoAtTheTop () {
		StartGame(true);
		Transform spawner = GameObject.Find("Spawner").transform;
		foreach (string name in new[] { "Pillow(Clone)", "Food(Clone)" }) {
			RunWhile(() => GameObject.Find(name) == null);
			Transform spawned = GameObject.Find(name).transform;
			Assert.Equal(spawner.position.y, spawned.position.y);
			// Food may start anywhere between the bounds, pillows only at x -1.2 or 1.2.
			if (name == "Food(Clone)")
				Assert.InRange(spawned.position.x, -1.2f, 1.2f);
			else
				Assert.Equal(1.2f, Mathf.Abs(spawned.position.x));

			Run(2);
			Assert.True(spawned.position.y > spawner.position.y);
			// Putting it at y 10 is past the top, so the next frame must remove it.
			spawned.position = new Vector3(5, 10, 0);
			Run(1);
			Assert.DoesNotContain(spawned.gameObject, Application.objects);
		}
	}

	[Fact]
	public void ScoreRisesByTheIncrementAndDoubles () {
		GameMaster master = StartGame(false);
		RunWhile(() => Time.time < 1);
		master.StartDoubling();
		List<(float time, int gain)> ticks = new List<(float, int)>();
		int last = GameMaster.score;
		while (Time.time < 12) {
			Run(1);
			if (GameMaster.score != last)
				ticks.Add((Time.time, GameMaster.score - last));
			last = GameMaster.score;
			Assert.Equal(last.ToString(), GameObject.Find("Score").GetComponent<Text>().text);
		}

		for (int i = 1; i < ticks.Count; i++)
			Assert.InRange(ticks[i].time - ticks[i - 1].time, 0.2f - 0.001f, 0.2f + Step + 0.001f);
		// Doubled for 5 s, single after, and the increment is 2 from 10 s on
		Assert.All(ticks.Where(t => t.time < 5.9f), t => Assert.Equal(2, t.gain));
		Assert.All(ticks.Where(t => t.time > 6.1f && t.time < 9.9f), t => Assert.Equal(1, t.gain));
		Assert.All(ticks.Where(t => t.time > 10.1f), t => Assert.Equal(2, t.gain));
	}

	[Fact]
	public void FoodGrowsThePlayerAndPillowsPushItUp () {
		GameMaster master = StartGame(false);
		Transform player = GameObject.Find("Player").transform;
		for (int size = 2; size <= 4; size++) {
			float y = player.position.y;
			int score = GameMaster.score;
			// A copy placed on the player touches its collider on the next frame, which fires the
			// trigger once.
			GameObject food = Object.Instantiate(master.food, player.position, new Quaternion());
			Run(1);
			Assert.Equal(y - 1, player.position.y, 3);
			// 10 from foodPoints, plus 1 when a score tick falls on the same frame.
			Assert.InRange(GameMaster.score - score, 10, 11);
			Assert.DoesNotContain(food, Application.objects);
			// Sizes above 3 still show Size3, so sizes 2, 3 and 4 show Size2, Size3 and Size3.
			int shown = System.Math.Min(size, 3);
			for (int i = 1; i <= 3; i++)
				Assert.Equal(i == shown, GameObject.Find("Size" + i) != null);
		}

		float before = player.position.y;
		GameObject pillow = Object.Instantiate(master.pillow, player.position, new Quaternion());
		Run(1);
		Assert.Equal(before + 1, player.position.y, 3);
		Assert.DoesNotContain(pillow, Application.objects);

		// After 3 s without food the player shrinks a size
		Run(170);
		// 171 frames after the last food, about 2.85 s, the size holds; 20 more, about 3.18 s,
		// pass the 3 s mark.
		Assert.NotNull(GameObject.Find("Size3"));
		Run(20);
		Assert.NotNull(GameObject.Find("Size2"));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1000000)]
	public void GameOverPastTheTopKeepsTheHigherScore (int highScore) {
		StartGame(false);
		UIMaster.highScore = highScore;
		Input.keys.Add(KeyCode.W);
		// Holding W moves the player up until it is destroyed past the top.
		RunWhile(() => GameObject.Find("Player") != null);
		Assert.NotNull(GameObject.Find("GameOver"));
		Assert.Equal(System.Math.Max(highScore, GameMaster.score), UIMaster.highScore);
		int score = GameMaster.score;
		Run(60);
		Assert.Equal(score, GameMaster.score);

		Program.Click("BackButton");
		Run(1);
		Assert.NotNull(GameObject.Find("Menu"));
	}

	[Fact]
	public void BelowTheBottomThePlayerIsPutBack () {
		StartGame(false);
		Input.keys.Add(KeyCode.S);
		RunWhile(() => PlayerAt().y >= -7.5f);
		// 5 * Step is one frame's downward move, so the player is found less than one frame past
		// -7.5.
		Assert.InRange(PlayerAt().y, -7.5f - 5 * Step, -7.5f);
		Run(1);
		// One frame later it stands one frame's move below its start y 1.8.
		Assert.Equal(1.8f - 5 * Step, PlayerAt().y, 3);
	}

	[Fact]
	public void SpeedsGrowByTheRatioUnderTheirCaps () {
		GameMaster master = StartGame(false);
		Assert.Equal(10, ScrollEnvironment.speed);
		Assert.Equal(3, FoodController.speed);
		RunWhile(() => Time.time < 5.05f);
		// After speedChangeTime 5 s each speed is multiplied by 1.5: 10 to 15 and 3 to 4.5.
		Assert.Equal(15, ScrollEnvironment.speed);
		Assert.Equal(4.5f, FoodController.speed);
		Assert.Equal(4.5f, PillowController.speed);

		ScrollEnvironment.speed = 20;
		FoodController.speed = 16;
		PillowController.speed = 15;
		RunWhile(() => Time.time < 10.85f);
		// Speeds set at 20 and 16 stay put, while the pillow's 15 grows again.
		Assert.Equal(20, ScrollEnvironment.speed);
		Assert.Equal(16, FoodController.speed);
		Assert.InRange(PillowController.speed, 15 * 1.3f, 15 * 1.46f);
	}

	[Fact]
	public void BackgroundsRiseAndTakeTurns () {
		StartGame(false);
		Transform first = GameObject.Find("Background0").transform, second = GameObject.Find("Background1").transform;
		Assert.True(first.position.y > 0);
		// Runs until the first background is moved 10 below the second.
		RunWhile(() => first.position.y > second.position.y);
		Assert.InRange(second.position.y, 0, 2);
		Assert.Equal(second.position.y - 10, first.position.y, 3);
	}
}
