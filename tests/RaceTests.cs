/*
 * Plays the race scene through the World host and checks the countdown, lane swipes, pausing,
 * retrying, scoring and pickups, plus the SpriteFX tween helpers. Race is the main driver: it runs
 * frames until a condition holds, taps through tutorial prompts and can steer towards gas cans so
 * a run lasts. The rule tests pause with Escape and set GameManager's static values directly. They
 * then call a pickup's or obstacle's OnTriggerEnter through Touch, so results follow from fixed
 * numbers rather than from driving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	/// <summary>The race, its controls, the presentation effects and the rules the race rests on.</summary>
	public class RaceTests
	{
		static GameManager Manager => Object.FindObjectOfType<GameManager>();

		/// <summary>
		/// Finds a named child of _GameManager, such as the pause, game-over or prompt window,
		/// whether or not it is active.
		/// </summary>
		static GameObject Window(string name) => GameObject.Find("_GameManager").transform.Find(name).gameObject;

		/// <summary>
		/// The player's collider, passed to Touch as the other object.
		/// </summary>
		static Collider Player => GameObject.Find("car/car").GetComponent<Collider>();

		/// <summary>Runs frames until the condition holds, tapping through the one-time tutorials that stop time and,
		/// when chasing gas, swiping to the lane of a gas can just ahead.</summary>
		static bool Race(World w, Func<bool> until, float seconds, bool chaseGas = false)
		{
			Transform car = GameObject.Find("car").transform;
			return w.WaitFor(() => {
				// Taps only when time is stopped, the pause window is not showing and tutorial
				// text is present. A real pause is therefore never tapped away.
				if (Time.timeScale == 0 && !Window("pause").activeSelf && GameObject.Find("tutorial").GetComponent<tk2dTextMesh>().text.Length > 0)
					w.Do("tap");
				// Gas positions are taken in the car's frame, and the first can 2 to 20 units
				// ahead is chased. Vector3.zero means no such can, and a real target can never be
				// zero because its z must exceed 2.
				Vector3 gas = chaseGas ? Object.FindObjectsOfType<Gas>().Select(g => car.InverseTransformPoint(g.transform.position))
					.FirstOrDefault(p => p.z > 2 && p.z < 20) : Vector3.zero;
				int lane = car.GetComponent<SwipeControl>().r;
				// Rounded x gives the can's lane, compared with the car's lane r. A can at x −0.9
				// rounds to −1, so from lane 0 the car swipes left. At most one swipe happens per
				// frame, repeated until the lanes match.
				if (gas != Vector3.zero && Mathf.Round(gas.x) != lane)
					w.Do(Mathf.Round(gas.x) < lane ? "swipe left" : "swipe right");
				return until();
			}, seconds);
		}

		static void Touch(MonoBehaviour target, Collider other)
		{
			// Calls the non-public OnTriggerEnter by reflection, so a pickup or hit happens at
			// once without waiting for physics.
			target.GetType().GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { other });
		}

		static int Counter(GameplaySummary.Counter c)
		{
			// A counter that was never raised has no key and reads as 0.
			return GameManager.m_summary.m_countSummary.TryGetValue(c.ToString(), out ObscuredInt n) ? (int)n : 0;
		}

		static float Lane(Transform car)
		{
			// The lane is the x of the inner car in the outer car's local frame, about −1, 0 or 1
			// once a swipe settles.
			return car.InverseTransformPoint(car.Find("car").position).x;
		}

		[Fact]
		public void RaceRunsFromCountdownToGameOver()
		{
			using World w = new World("gameplay", seed: 3);
			// The needle turns from rest the short way, clockwise, towards the starting speed.
			w.Do("wait 0.2");
			Assert.InRange(GameObject.Find("speedNeedle").transform.localEulerAngles.z, 340f, 360f);
			List<string> shown = new List<string>();
			Assert.True(w.WaitFor(() => {
				// Each countdown step is recorded once, when it first replaces the previous step,
				// so the list must come out in order.
				string s = new[] { "three", "two", "one", "go" }.FirstOrDefault(n => GameObject.Find("countdown/" + n) != null);
				if (s != null && shown.LastOrDefault() != s)
					shown.Add(s);
				return CountDown.finishedCountdown;
			}, 15));
			Assert.Equal(new[] { "three", "two", "one", "go" }, shown);

			Transform car = GameObject.Find("car").transform;
			w.Do("swipe left", "wait 1");
			Assert.InRange(Lane(car), -1.05f, -0.9f);
			w.Do("swipe right", "swipe right", "wait 1");
			Assert.InRange(Lane(car), 0.9f, 1.05f);
			w.Do("swipe left");
			string before = w.Show();
			Assert.True(Race(w, () => GameManager.coinCount.Value > 0, 60));
			w.Do("wait 1");
			Assert.NotEqual(before.Split('\n').Where(l => l.StartsWith("text HUD")), w.Show().Split('\n').Where(l => l.StartsWith("text HUD")));
			Assert.InRange(Object.FindObjectsOfType<Transform>().Count(t => t.tag == "road"), 3, 10);
			Assert.Null(GameObject.Find("straight"));

			Assert.True(Race(w, () => Manager.gameOver, 600, true));
			// Score is (km + coins) × multiplier truncated to an int, with km = distance / 10.
			float km = GameManager.distance.Value / 10f, multiplier = GameManager.multiplier.Value;
			int coins = GameManager.coinCount.Value, best = (int)((km + coins) * multiplier);
			string show = w.Show();
			Assert.Contains("text _GameManager/gameOver/km: " + km + "km", show);
			Assert.Contains("text _GameManager/gameOver/coins: " + coins, show);
			Assert.Contains("text _GameManager/gameOver/multiplier: " + multiplier + "x", show);
			Assert.Contains("text _GameManager/gameOver/score: " + best, show);
			Assert.Contains("text _GameManager/gameOver/best: " + best, show);
			Assert.Contains("New best score!", show);
			Assert.Equal(best.ToString(), Session.Pref("hScore"));
			Assert.Equal(coins.ToString(), Session.Pref("CoinsInWallet"));
			Assert.True(km > 10 && multiplier >= 1);
			Assert.True(Counter(GameplaySummary.Counter.COINS_GENERATED) > 0);
			Assert.True(Counter(GameplaySummary.Counter.GAS_COLLECTED) > 0);
			Assert.True(Counter(GameplaySummary.Counter.HIT_OBSTACLE_COUNT) > 0);
			w.Do("click Close");
			Assert.False(Window("registerPrompt").activeSelf);
		}

		[Fact]
		public void PauseResumeAndRetry()
		{
			using World w = new World("gameplay");
			Assert.True(Race(w, () => GameManager.coinCount.Value > 0, 60));
			w.Do("key Escape");
			float distance = GameManager.distance.Value;
			Assert.True(Window("pause").activeSelf);
			Assert.Equal(0f, Time.timeScale);
			w.Do("wait 2");
			// Distance does not change during two seconds of pause.
			Assert.Equal(distance, (float)GameManager.distance.Value);
			w.Do("key Escape");
			Assert.False(Window("pause").activeSelf);
			Assert.True(Race(w, () => GameManager.distance.Value > distance && GameManager.m_summary.m_countSummary.Count > 0, 60));

			w.Do("key Escape", "click MainMenu");
			Assert.True(Window("mainMenuPrompt").activeSelf);
			w.Do("click No");
			Assert.False(Window("mainMenuPrompt").activeSelf);
			// Retry reloads the race with coins, distance, counters and countdown reset and gas
			// back at 100.
			w.Do("click Retry", "wait 0.2");
			Assert.Equal("gameplay", Application.loadedLevelName);
			Assert.False(Window("pause").activeSelf);
			Assert.Equal(0, (int)GameManager.coinCount.Value);
			Assert.Equal(0f, (float)GameManager.distance.Value);
			Assert.Equal(100f, (float)GameManager.gas.Value);
			Assert.False(CountDown.finishedCountdown);
			Assert.Empty(GameManager.m_summary.m_countSummary);
			Assert.Contains("text HUD/km: 0km", w.Show());

			w.Do("key Escape", "click MainMenu", "click Yes", "wait 0.2");
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}

		[Fact]
		public void SpriteEffectsRunThroughTweens()
		{
			using World w = new World("Start");
			SpriteFX fx = SpriteFX.instance;
			GameObject a = new GameObject("a");
			tk2dSprite sprite = a.AddComponent<tk2dSprite>();
			// A new sprite ends up at sort order 5.
			fx.IncreaseSortLayer(a);
			Assert.Equal(5, sprite.SortingOrder);
			// FadeOut ends with alpha 0 and the object inactive. FadeIn reactivates it with alpha
			// 1.
			fx.FadeOut(0.5f, a);
			w.Do("wait 1");
			Assert.False(a.activeSelf);
			Assert.Equal(0f, sprite.color.a);
			fx.FadeIn(0.5f, a);
			w.Do("wait 1");
			Assert.True(a.activeSelf);
			Assert.Equal(1f, sprite.color.a);

			fx.MoveTo(a, new Vector3(3, 0, 0), 0.5f, iTween.EaseType.linear);
			fx.ScaleTo(a, new Vector3(2, 2, 2), 0.5f);
			w.Do("wait 1");
			Assert.Equal(new Vector3(3, 0, 0), a.transform.position);
			Assert.Equal(new Vector3(2, 2, 2), a.transform.localScale);
			// PunchScale changes the scale briefly, then settles back to 2,2,2.
			fx.PunchScale(a);
			w.Do("wait 0.1");
			Assert.NotEqual(new Vector3(2, 2, 2), a.transform.localScale);
			w.Do("wait 1");
			Assert.Equal(new Vector3(2, 2, 2), a.transform.localScale);

			List<GameObject> items = Enumerable.Range(0, 3).Select(i => new GameObject("item" + i)).ToList();
			Transform centre = new GameObject("centre").transform;
			fx.StartCoroutine(fx.LayoutGrid(items, centre, 3, 2f, 0f));
			w.Do("wait 2");
			// Three items laid out with spacing 2 land at x −3, −1 and 1, each parented to the
			// centre.
			Assert.Equal(new[] { -3f, -1f, 1f }, items.Select(i => Mathf.Round(i.transform.position.x)));
			Assert.All(items, i => Assert.Same(centre, i.transform.parent));

			int toggles = 0;
			bool was = a.activeSelf;
			fx.ContinuousBlink(a, 0.25f);
			w.WaitFor(() => { if (a.activeSelf != was) { toggles++; was = a.activeSelf; } return false; }, 2f);
			// Blinking every 0.25 s for 2 s gives about 8 toggles. The range allows for frame
			// timing at either end.
			Assert.InRange(toggles, 5, 9);
		}

		[Fact]
		public void FinalScoreTruncatesAsTheRunningScoreAndTheBest()
		{
			using World w = new World("gameplay");
			// Escape pauses play, so the values set below stay as set.
			w.Do("wait 10", "key Escape");
			GameManager.distance.Value = 1237;
			GameManager.coinCount.Value = 50;
			GameManager.multiplier.Value = 1.5f;
			w.Do("wait 0.1");
			// 1237 / 10 = 123.7 km, plus 50 coins = 173.7, times 1.5 = 260.55, shown truncated as
			// 260.
			Assert.Contains("text HUD/score: 260", w.Show());
			GameManager.gas.Value = -1;
			// Negative gas together with a slow-down above the speed brings up game over. The
			// final and best scores truncate the same way as the running score.
			GameManager.slowDown = GameManager.speed.Value + 5;
			w.Do("wait 0.1");
			Assert.Contains("text _GameManager/gameOver/score: 260", w.Show());
			Assert.Equal("260", Session.Pref("hScore"));
		}

		[Fact]
		public void GasRefillsByItsAmountTimesTheModifier()
		{
			using World w = new World("gameplay");
			w.Do("wait 1");
			// Takes the first pooled gas can from CoinProvider and activates it by hand.
			GameObject pickup = ((GameObject[])SceneKit.GetField(Object.FindObjectOfType<CoinProvider>(), "gasList"))[0];
			pickup.SetActive(true);
			w.Do("key Escape");
			GameManager.distance.Value = 1500;
			// After the modifier is applied at distance 1500, the pickup brings gas from 50 to 60.
			// The collected can is deactivated and counted once.
			pickup.GetComponent<FuelModifier>().Apply();
			GameManager.gas.Value = 50;
			Touch(pickup.GetComponent<Gas>(), Player);
			Assert.Equal(60f, (float)GameManager.gas.Value);
			Assert.False(pickup.activeSelf);
			Assert.Equal(1, Counter(GameplaySummary.Counter.GAS_COLLECTED));
		}

		[Fact]
		public void HitAddsSlowDownTimesEffect()
		{
			using World w = new World("gameplay");
			GameObject car = (GameObject)SceneKit.GetField(Object.FindObjectOfType<ObjectProvider>(), "carCloner");
			// Places a copy of the obstacle car at z 500 and keeps its Obstacle for Touch.
			Obstacle obstacle = ((GameObject)Object.Instantiate(car, new Vector3(0, 0, 500), Quaternion.identity)).GetComponent<Obstacle>();
			w.Do("wait 1", "key Escape");
			GameManager.distance.Value = 1500;
			obstacle.GetComponent<ObstacleModifier>().Apply();
			GameManager.ecometer.Value = 0.5f;
			float slowDown = GameManager.slowDown;
			Touch(obstacle, Player);
			// With the ecometer at 0.5, a hit adds the obstacle's initSlowDown times 1.5 to
			// slowDown and empties the ecometer. The sum is compared to four decimals.
			Assert.Equal(slowDown + (float)SceneKit.GetField(obstacle, "initSlowDown") * 1.5f, (float)GameManager.slowDown, 4);
			Assert.Equal(0f, (float)GameManager.ecometer.Value);
			Assert.Equal(1, Counter(GameplaySummary.Counter.HIT_OBSTACLE_COUNT));
		}
	}
}
