// The race ("gameplay"): game manager with its windows, the car with the road spawner, road pieces (prefabs the
// Spawner clones and pools), the obstacle and coin providers with their pools, countdown, camera, HUD and scenery.
// Lanes are one unit apart; road pieces are 30 units long and head along +z.
using Mirage;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static class GameplayScene
	{
		/// <summary>
		/// Length of one road piece along z; Road derives its box, waypoints, spawn point and
		/// scenery positions from it, and the tunnel arch sits at half of it, z 15.
		/// </summary>
		const float RoadLength = 30f;

		public static void Build()
		{
			// The camera stands above and behind the origin; sky, ecoGlow and the eco effects for
			// GameManager are made under it, and CameraFollow later gets the car as its target.
			GameObject cam = Obj("camera", null, new Vector3(0, 1.5f, -3.5f), "MainCamera");
			cam.AddComponent<Camera>();
			Box(cam, new Vector3(6, 4, 1));
			GameObject ecoGlow = Model("ecoGlow", cam);
			// Starts inactive with a Blink on it; the same object goes to GameManager as ecoGlow
			// at the end of Build.
			ecoGlow.SetActive(false);
			ecoGlow.AddComponent<Blink>();
			Add<WorldMove>(Model("sky", cam), "uvAnimationRate", new Vector2(0.02f, 0));

			// The outer car object takes the audio source, MoveCar and SwipeControl; the inner
			// body, tagged Player, holds the model and is the transform SwipeControl receives as
			// body.
			GameObject car = Obj("car");
			Box(car, new Vector3(0.5f, 1, 1), false);
			GameObject body = Obj("car", car, default, "Player");
			Box(body, new Vector3(0.6f, 0.6f, 1.2f), false);
			Model("model", body);
			car.AddComponent<AudioSource>();
			Add<MoveCar>(car, "startEngine", new[] { Clip("engineStart1"), Clip("engineStart2") });
			Add<SwipeControl>(car, "body", body.transform);
			Add<CameraFollow>(cam, "target", car.transform);
			Add<DestroyUsed>(cam, "car", car.transform);

			// The pieces differ only by shift: a left piece ends at x -3 and a right one at x 3,
			// moving the next spawn point sideways, while straight and tunnel end at x 0.
			GameObject straight = Road("straight", 0, cam), left = Road("left", -3, cam), right = Road("right", 3, cam);
			GameObject tunnelRoad = Road("tunnel", 0, cam);
			GameObject tunnel = Obj("tunnel", tunnelRoad, new Vector3(0, 0, RoadLength / 2));
			Model("arch", tunnel);
			Add<Tunnel>(tunnel, "forest", Clip("forest"), "city", Clip("city"), "beach", Clip("beach"));
			// All four pieces become prefabs, which the Spawner below receives as its cloners.
			foreach (GameObject prefab in new[] { straight, left, right, tunnelRoad })
				EngineHost.MakePrefab(prefab);
			// One straight piece is cloned so the car starts on road: placed at z -1 it spans z -1
			// to 29, with its spawn point at z 29. The name is set again because Instantiate adds
			// "(Clone)".
			GameObject firstRoad = (GameObject)Object.Instantiate(straight, new Vector3(0, 0, -1), Quaternion.identity);
			firstRoad.name = "straight";

			GameObject spawner = Obj("spawner", car);
			// The spawner rides on the car; its box is 80 deep with its centre 40 ahead, so it
			// reaches from the car to 80 units in front of it.
			Box(spawner, new Vector3(8, 4, 80)).center = new Vector3(0, 0, 40);

			GameObject objectProvider = Obj("objectProvider", null, new Vector3(0, 0, 2), "objectProvider");
			Box(objectProvider, new Vector3(0.5f, 0.5f, 0.5f));
			// Slow-downs run cone 0.5, oil 1, hole 1.5 and traffic car 2; the hole is the only one
			// built not moveable, so it alone gets BowieMode instead of ObstacleModifier.
			Add<ObjectProvider>(objectProvider, "wayPoints", new Transform[0], "obstacle", new[] { "obstacle1", "carObstacle", "hole", "oil" },
				"mulitiObstacle", new Vector3[3], "spawner", spawner,
				"coneCloner", ObstaclePrefab("cone", 0.5f, true), "oilCloner", ObstaclePrefab("oil", 1f, true),
				"carCloner", ObstaclePrefab("carObstacle", 2f, true), "holeCloner", ObstaclePrefab("hole", 1.5f, false));
			Add<ObjectProviderModifier>(objectProvider, "objectProvider", objectProvider, "distanceModifierStart", 0f,
				"distanceModifierEnd", 1500f, "modifierAmountStart", 1f, "modifierAmountEnd", 1.5f);
			Add<Spawner>(spawner, "cam", cam, "straightCloner", straight, "leftCloner", left, "rightCloner", right,
				"tunnelCloner", tunnelRoad, "objectProvider", objectProvider);

			GameObject coinProvider = Obj("coinProvider", null, new Vector3(0, 0, 2), "coinProvider");
			Box(coinProvider, new Vector3(0.5f, 0.5f, 0.5f));
			GameObject coinBody = Obj("coinProviderChild", coinProvider);
			Box(coinBody, new Vector3(5, 1, 1));
			GameObject coin = Obj("coin");
			Box(coin, new Vector3(0.5f, 0.5f, 0.5f));
			Add<Coin>(coin, "coin", coin.transform);
			EngineHost.MakePrefab(coin);
			// Every gas pickup carries 20 fuel; its FuelModifier is the only modifier here whose
			// end amount, 0.5, lies below its start of 1.
			GameObject[] gas = Pool("gas", go => {
				Add<Gas>(go, "amount", 20f);
				Add<FuelModifier>(go, "distanceModifierStart", 0f, "distanceModifierEnd", 1500f, "modifierAmountStart", 1f, "modifierAmountEnd", 0.5f);
			});
			GameObject[] bags = Pool("bigCoin", go => Add<BagOfCoins>(go, "clip", Clip("bag")));
			GameObject[] doubles = Pool("doubleCoin", go => Add<DoubleCoin>(go, "clip", Clip("doubleCoin")));
			// Each pooled kind goes in twice: its first copy as the single gas, bigCoin or
			// doubleCoin, and the whole three-element array as the list.
			Add<CoinProvider>(coinProvider, "wayPoints", new Transform[0], "body", coinBody.transform, "coin", coin, "gas", gas[0],
				"bigCoin", bags[0], "doubleCoin", doubles[0], "gasList", gas, "bigCoinList", bags, "doubleCoinList", doubles,
				"gasDistanceMax", 150, "spawner", spawner);
			Add<CoinProviderModifier>(coinProvider, "distanceModifierStart", 0f, "distanceModifierEnd", 2000f,
				"modifierAmountStart", 1f, "modifierAmountEnd", 1.5f);

			Sprite("pointer", null);
			GameObject tutorial = Text("tutorial", null).gameObject;
			GameObject swipeHint = Hidden("swipeHint", tutorial);
			Text("text", swipeHint, "Swipe left or right to change lanes");
			GameObject indicator = Hidden("icon", Obj("doubleCoinIndicator"));
			Sprite("sprite", indicator);
			Text("text", indicator, "x2");

			GameObject countdown = Obj("countdown");
			// Three, two and one become sprite3 to sprite1, while GO! is sprite4; Count builds
			// each step hidden.
			Add<CountDown>(countdown, "sprite3", Count("three", countdown, "3"), "sprite2", Count("two", countdown, "2"),
				"sprite1", Count("one", countdown, "1"), "sprite4", Count("go", countdown, "GO!"), "tutorial", swipeHint);

			GameObject hud = Obj("HUD");
			tk2dTextMesh coins = Text("coins", hud, "0"), km = Text("km", hud, "0km"), score = Text("score", hud, "0");
			// The needle's empty and full angles are 180 degrees apart: 90 at zero fuel, -90 at
			// full.
			Add<FuelMeterTK>(Obj("fuelNeedle", hud), "fuelZeroRotation", 90f, "fuelFullRotation", -90f);
			Add<SpeedOMeterTK>(Obj("speedNeedle", hud));
			Obj("fuelBar", hud).AddComponent<FuelMeter>();
			Obj("speedDial", hud).AddComponent<SpeedOMeter>();
			Model("ecoFill", hud).AddComponent<EcoMeter>();
			Obj("ecoMask", hud).AddComponent<EcometerMask>();
			GameObject fuelGlow = Sprite("fuelGlow", hud).gameObject;
			GameObject fuelRedGlow = Hidden("fuelRedGlow", hud);
			Sprite("sprite", fuelRedGlow);
			Text("text", fuelRedGlow, "LOW FUEL");

			GameObject gm = Obj("_GameManager");
			GameObject pause = Hidden("pause", gm), over = Hidden("gameOver", gm);
			GameObject menuPrompt = Hidden("mainMenuPrompt", gm), registerPrompt = Hidden("registerPrompt", gm);
			gm.AddComponent<AudioSource>();
			// The game-over texts are created inside this call as children of the gameOver window;
			// ecoParticleSmall is the only eco effect made visible, the others start hidden.
			Add<GameManager>(gm, "coin", Clip("coin"), "bg", Clip("bg"), "boostSound", Clip("boost"), "retryClip", Clip("retry"),
				"mainMenuClip", Clip("mainMenu"), "pauseWindow", pause, "gameOverWindow", over,
				"distanceTxt", Text("km", over).transform, "coinTxt", Text("coins", over).transform, "multiplierTxt", Text("multiplier", over).transform,
				"scoreTxt", Text("score", over).transform, "hScoreTxt", Text("best", over).transform, "doubleCoinIndicator", indicator,
				"ecoParticle", Hidden("ecoParticle", cam), "ecoParticleSmall", Obj("ecoParticleSmall", cam),
				"ecoSpeedLine", Hidden("ecoSpeedLine", cam), "ecoSpeedLine2", Hidden("ecoSpeedLine2", cam), "ecoGlow", ecoGlow,
				"fuelRedGlow", fuelRedGlow, "fuelGlow", fuelGlow, "coinsText", coins, "distanceText", km, "currentScoreText", score,
				"registerPromptWindow", registerPrompt, "registerPromptTextArea", Text("text", registerPrompt),
				"onHighScorePrompt", Asset("onHighScorePrompt", "New best score!\nRegister to enter the leaderboard."),
				"regularPrompt", Asset("regularPrompt", "Register to keep your coins and parts\nand join the leaderboard."),
				"mainMenuPromptWindow", menuPrompt);
			Button("Pause", hud, gm, "PauseMenu");
			Text("title", pause, "PAUSED");
			Button("Resume", pause, gm, "PauseMenu");
			Text("title", over, "GAME OVER");
			foreach (GameObject window in new[] { pause, over }) {
				Button("Retry", window, gm, "Retry");
				// The object keeps the name MainMenu, which is what a click command finds, while
				// its label shows Main Menu.
				Button("MainMenu", window, gm, "MainMenu").transform.Find("label").GetComponent<tk2dTextMesh>().text = "Main Menu";
			}
			Text("text", menuPrompt, "Leave the race for the main menu?");
			Button("Yes", menuPrompt, gm, "ConfirmMainMenuPrompt");
			Button("No", menuPrompt, gm, "CancelMainMenuPrompt");
			Button("Close", registerPrompt, gm, "HideRegisterPrompt");

			Obj("clouds", null, new Vector3(0, 30, 400)).AddComponent<ObjectMove>();
		}

		/// <summary>A road piece prefab (tag road): trigger box, waypoints from 2 to 28 drifting sideways by shift,
		/// spawn point at its end (rotation straight ahead), and scenery for each of the three stages.</summary>
		static GameObject Road(string name, float shift, GameObject cam)
		{
			GameObject road = Obj(name, null, default, "road");
			// Width grows with the turn: for shift 3 the box is 8 wide and centred at x 1.5, so it
			// spans x -2.5 to 5.5, covering the start lane and the shifted end.
			Box(road, new Vector3(5 + Mathf.Abs(shift), 3, RoadLength)).center = new Vector3(shift / 2, 0, RoadLength / 2);
			Transform[] points = new Transform[3];
			for (int i = 0; i < 3; i++) {
				// Waypoints lie at i/2 of the way in both axes: for shift 3 they are (0, 0, 2),
				// (1.5, 0, 15) and (3, 0, 28).
				GameObject p = Obj("waypoint" + i, road, new Vector3(shift * i / 2, 0, 2 + (RoadLength - 4) * i / 2));
				// Only the middle waypoint turns, by atan2(shift, 26): for shift 3 that is about
				// 6.6 degrees, and for straight pieces 0.
				p.transform.localRotation = Quaternion.Euler(0, i == 1 ? Mathf.Atan2(shift, RoadLength - 4) * Mathf.Rad2Deg : 0, 0);
				Box(p, new Vector3(4, 3, 0.5f));
				p.AddComponent<WayPointTrigger>();
				points[i] = p.transform;
			}
			GameObject spawn = Obj("spawn", road, new Vector3(shift, 0, RoadLength));
			Box(spawn, new Vector3(1, 1, 0.5f));
			Add<Platform>(road, "wayPoints", points, "spawnPoint", spawn, "extension", new Transform[0]);
			road.AddComponent<PlatformPoolScript>();
			string[] stages = { "forest", "city", "beach" };
			// The stage index follows this array, so 0, 1 and 2 line up with the forest, city and
			// beach clips given to Tunnel.
			for (int i = 0; i < stages.Length; i++)
				Add<Stage>(Model(stages[i], road), "stage", i);
			// A tree on the left at x -4 and a sign on the right at x 4, one unit up, both halfway
			// along; the sign gets the camera passed in.
			GameObject tree = Model("tree", road);
			tree.transform.localPosition = new Vector3(-4, 0, RoadLength / 2);
			tree.AddComponent<ShowWhenNear>();
			GameObject sign = Model("sign", road);
			sign.transform.localPosition = new Vector3(4, 1, RoadLength / 2);
			Add<LookAtCamera>(sign, "camera", cam);
			return road;
		}

		/// <summary>An obstacle prefab (tag obstacle) with its modifiers; traffic cars get a random colour.</summary>
		static GameObject ObstaclePrefab(string name, float slowDown, bool moveable)
		{
			GameObject go = Obj(name, null, default, "obstacle");
			Box(go, new Vector3(0.6f, 0.6f, 0.6f));
			go.AddComponent<AudioSource>();
			Obstacle obstacle = Add<Obstacle>(go, "sound", Clip("hit"), "initSlowDown", slowDown, "moveable", moveable);
			GameObject model = Model("body", go);
			if (name == "carObstacle")
				Add<ColorRandomizer>(go, "car", model.transform);
			// Moveable obstacles get a modifier from 1 to 1.5 over 0 to 1500; the one that is not
			// moveable gets BowieMode with its own Obstacle instead.
			if (moveable)
				Add<ObstacleModifier>(go, "distanceModifierStart", 0f, "distanceModifierEnd", 1500f, "modifierAmountStart", 1f, "modifierAmountEnd", 1.5f);
			else
				Add<BowieMode>(go, "obstacle", obstacle);
			return EngineHost.MakePrefab(go);
		}

		/// <summary>Three pooled pickups of one kind, inactive until the coin provider pulls them.</summary>
		static GameObject[] Pool(string name, System.Action<GameObject> setup)
		{
			GameObject[] pool = new GameObject[3];
			for (int i = 0; i < pool.Length; i++) {
				pool[i] = Hidden(name);
				Box(pool[i], new Vector3(0.6f, 0.6f, 0.6f));
				Model("model", pool[i]);
				// setup runs once per copy, so each of the three copies gets its own components,
				// and the array length is what CoinProvider's lists hold.
				setup(pool[i]);
			}
			return pool;
		}

		/// <summary>
		/// A hidden countdown step, doubled in x and y, with a sprite and a text mesh showing text.
		/// </summary>
		static GameObject Count(string name, GameObject parent, string text)
		{
			GameObject go = Hidden(name, parent);
			go.transform.localScale = new Vector3(2, 2, 1);
			go.AddComponent<tk2dSprite>();
			go.AddComponent<tk2dTextMesh>().text = text;
			return go;
		}
	}
}
