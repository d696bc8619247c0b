/*
 * Holds a value of type T in ten slots that are kept equal, with four roles (default, UI, game,
 * web) mapped to distinct, randomly chosen slots. IsClean reports whether any slot differs from
 * the default slot. The static events let ScanAll check every subscribed instance of the same T
 * and raise OnFoundDirty once for each mismatch. All slots can also be exported, each wrapped by
 * MirageEncryption, as a dictionary or as JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class RedundantType<T> {
	/// <summary>
	/// Maps each role key to a slot index in m_values; Init overwrites the placeholder indices 0 to
	/// 3.
	/// </summary>
	private Dictionary<string, ObscuredTypes.ObscuredInt> m_indexMap;
	private T[] m_values;

	public static event Action OnCheckClean;
	public static event Action OnFoundDirty;

	public RedundantType (T p_initValue) {
		m_indexMap = new Dictionary<string, ObscuredTypes.ObscuredInt>() { 
			{"0x00", 0},
			{"0x01", 1},
			{"0x10", 2},
			{"0x11", 3}
		};

		m_values = new T[10];

		Debug.Log ("Init: " + p_initValue);
		Init();
		Value = p_initValue;
		// Static events are separate for each closed generic type, so ScanAll on
		// RedundantType<int> reaches only int instances; the subscription also keeps this instance
		// referenced by the event.
		RedundantType<T>.OnCheckClean += this.Scan;
	}

	/// <summary>
	/// Copies the index map and all ten slots from p_other. This constructor does not subscribe to
	/// OnCheckClean, so ScanAll does not reach the copy.
	/// </summary>
	public RedundantType (RedundantType<T> p_other) {
		m_indexMap = new Dictionary<string, ObscuredInt>() { 
			{"0x00", 0},
			{"0x01", 1},
			{"0x10", 2},
			{"0x11", 3}
		};

		m_values = new T[10];

		m_indexMap = new Dictionary<string, ObscuredInt>(p_other.m_indexMap);

		for (int i = 0; i < this.m_values.Length; i++) {
			this.m_values[i] = p_other.m_values[i];
		}
	}

	private void Scan () {
		if (this.IsClean == false && RedundantType<T>.OnFoundDirty != null) {
			RedundantType<T>.OnFoundDirty();
		}
	}

	public static void ScanAll () {
		if (RedundantType<T>.OnCheckClean != null) {
			RedundantType<T>.OnCheckClean();
		}
	}

	public T Value {
		get { return this.GetAt(this.m_indexMap["0x00"]); }
		set {
			for (int i = 0; i < this.m_values.Length; i++) {
				this.m_values[i] = value;
			}
		}
	}

	public T UIValue {
		get { return this.GetAt(this.m_indexMap["0x01"]); }
	}

	public T GameValue {
		get { return this.GetAt(this.m_indexMap["0x10"]); }
	}

	public T WebValue {
		get { return this.GetAt(this.m_indexMap["0x11"]); }
	}

	/// <summary>
	/// The index must be 0 to 9. Writing a different value with SetAt makes IsClean false until
	/// Value is assigned again.
	/// </summary>
	public T GetAt (int index) {
		return this.m_values[index];
	}

	public void SetAt (int index, T value) {
		this.m_values[index] = value;
	}

	public int Length {
		get { return this.m_values.Length; }
	}

	/// <summary>
	/// Draws four distinct slots out of ten by removing each pick from the candidate list; for
	/// example, picking 7 leaves nine candidates for the next role.
	/// </summary>
	private void Init () {
		List<int> availableIndex = new List<int>();

		for (int i = 0; i < this.m_values.Length; i++) {
			availableIndex.Add(i);
		}

		int randomIndex = UnityEngine.Random.Range(0, availableIndex.Count);
		
		m_indexMap["0x00"] = availableIndex[randomIndex];
		availableIndex.RemoveAt(randomIndex);
		availableIndex.TrimExcess();

		randomIndex =  UnityEngine.Random.Range(0, availableIndex.Count);
		m_indexMap["0x01"] = availableIndex[randomIndex];
		availableIndex.RemoveAt(randomIndex);
		availableIndex.TrimExcess();

		randomIndex = UnityEngine.Random.Range(0, availableIndex.Count);
		m_indexMap["0x10"] = availableIndex[randomIndex];
		availableIndex.RemoveAt(randomIndex);
		availableIndex.TrimExcess();

		randomIndex = UnityEngine.Random.Range(0, availableIndex.Count);
		m_indexMap["0x11"] = availableIndex[randomIndex];
		availableIndex.RemoveAt(randomIndex);

		if (Debug.isDebugBuild) {
			Debug.Log (String.Format("Default: {0} | UI: {1} | Game: {2} | Web: {3}", m_indexMap["0x00"], m_indexMap["0x01"], m_indexMap["0x10"], m_indexMap["0x11"]));
		}
	}

	public Dictionary<string, System.Object> ToEncryptedDictionary (string p_prefix, string p_suffix) {
		Dictionary<string, System.Object> returnDict = new Dictionary<string, object>() {
			{"index", m_indexMap["0x11"]},
			{"array", this.ToEncryptedList(p_prefix, p_suffix)}
		} ;
		return returnDict;
	}

	public List<string> ToEncryptedList (string p_prefix, string p_suffix) {
		List<string> encryptedList = new List<string>();

		for (int i = 0; i < m_values.Length; i++) {
			encryptedList.Add(Utility.MirageEncryption.Encrypt(p_prefix, p_suffix, m_values[i].ToString()));
		}

		return encryptedList;
	}

	public string ToEncryptedJSON (string p_prefix, string p_suffix) {
		return MiniJSON.Json.Serialize(this.ToEncryptedDictionary(p_prefix, p_suffix));
	}

	/// <summary>
	/// Compares every slot with the default slot using Equals; a single mismatch returns false.
	/// </summary>
	public ObscuredTypes.ObscuredBool IsClean {
		get {
			T value = Value;
			for (int i = 0; i < m_values.Length; i++) {
				if (value.Equals(m_values[i]) == false) {
					return false;
				}
			}

			return true;
		}
	}
}
