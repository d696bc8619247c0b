/*
 * Records a run's statistics as named counters in m_countSummary and a time-ordered list of event
 * snapshots in m_gameplaySummary, both keyed by enum names turned into strings. GetSummary wraps
 * the two together for output.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameplaySummary {
	public enum State {
		ECO_BOOST_START,
		ECO_BOOST_END,
		GAS,
		DOUBLE_COIN_START,
		DOUBLE_COIN_END,
		BIG_COIN
	}

	public enum Counter {
		COINS_GENERATED,
		GAS_GENERATED,
		BIG_COIN_GENERATED,
		DOUBLE_COIN_GENERATED,
		GAS_COLLECTED,
		BIG_COIN_COLLECTED,
		DOUBLE_COIN_COLLECTED,
		ECO_BOOSTS,
		HIT_OBSTACLE_COUNT
	}

	/// <summary>
	/// Returns the live collections rather than copies, so later counter changes show through the
	/// returned dictionary.
	/// </summary>
	public Dictionary<string, System.Object> GetSummary () {
		Dictionary<string, System.Object> returnStuff = new Dictionary<string, System.Object>();
		returnStuff.Add("countSummary", this.m_countSummary);
		returnStuff.Add("gameplay", this.m_gameplaySummary);

		return returnStuff;
	}

	public Dictionary<string, ObscuredInt> m_countSummary;
	public List<Dictionary<string, string>> m_gameplaySummary;

	public GameplaySummary () {
		Init();
	}

	/// <summary>
	/// Replaces both collections, so a dictionary obtained earlier from GetSummary keeps the old
	/// ones.
	/// </summary>
	public void Init () {
		m_countSummary = new Dictionary<string, ObscuredInt>();
		m_gameplaySummary = new List<Dictionary<string, string>>();
	}

	public void IncrementCounter (Counter p_key) {
		// A missing key starts at 0, so the first call leaves the counter at 1.
		if (!m_countSummary.ContainsKey(p_key.ToString())) {
			m_countSummary.Add(p_key.ToString(), 0);
		}

		m_countSummary[p_key.ToString()] = m_countSummary[p_key.ToString()] + 1;
	}

	public void UpdateCounter (Counter p_key, ObscuredInt p_value) {
		if (!m_countSummary.ContainsKey(p_key.ToString())) {
			m_countSummary.Add(p_key.ToString(), p_value);
		} else {
			m_countSummary[p_key.ToString()] = p_value;
		}
	}

	/// <summary>
	/// Every field is stored as text. Distance and speed use the current culture's number format,
	/// and the date uses a fixed 24-hour pattern.
	/// </summary>
	public void InsertNewState (State p_state, ObscuredFloat p_distance, DateTime p_dateTime, float p_speed, int p_coins) {
		Dictionary<string, string> newState = new Dictionary<string, string>();
		newState["state"] = p_state.ToString();
		newState["distance"] = p_distance.ToString ();
		newState["datetime"] = p_dateTime.ToString("yyyy-MM-dd HH:mm:ss");
		newState["speed"] = p_speed.ToString();
		newState["coins"] = p_coins.ToString();

		m_gameplaySummary.Add(newState);
	}
}
