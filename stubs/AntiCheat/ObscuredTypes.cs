// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat): obscured value types that keep their value XOR-ed with
// a per-value random key and convert both ways to the plain type. Not the real library.
using System;
using UnityEngine;
using CodeStage.AntiCheat.Common;

namespace CodeStage.AntiCheat.Common
{
	internal static class CryptoKeys
	{
		static readonly System.Random random = new System.Random();

		internal static int Next()
		{
			lock (random)
				return random.Next(1, int.MaxValue);
		}

		internal static int Bits(float v) => BitConverter.SingleToInt32Bits(v);

		internal static float Float(int bits) => BitConverter.Int32BitsToSingle(bits);
	}
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		int key, hidden;

		public ObscuredInt(int value)
		{
			key = CryptoKeys.Next();
			hidden = value ^ key;
		}

		/// <summary>
		/// Decodes with no tamper check; the toolkit's obscured types also keep a fake plain copy
		/// and report a mismatch to ObscuredCheatingDetector, which this stub never does.
		/// </summary>
		int Value => hidden ^ key;
		public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
		public static implicit operator int(ObscuredInt v) => v.Value;
		public static ObscuredInt operator ++(ObscuredInt v) => new ObscuredInt(v.Value + 1);
		public static ObscuredInt operator --(ObscuredInt v) => new ObscuredInt(v.Value - 1);
		public bool Equals(ObscuredInt other) => Value == other.Value;
		public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString();
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		int key, hidden;

		public ObscuredFloat(float value)
		{
			key = CryptoKeys.Next();
			hidden = CryptoKeys.Bits(value) ^ key;
		}

		float Value => CryptoKeys.Float(hidden ^ key);
		public static implicit operator ObscuredFloat(float v) => new ObscuredFloat(v);
		public static implicit operator float(ObscuredFloat v) => v.Value;
		public bool Equals(ObscuredFloat other) => Value.Equals(other.Value);
		public override bool Equals(object obj) => obj is ObscuredFloat o && Equals(o);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString();
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		int key, hidden;

		public ObscuredBool(bool value)
		{
			key = CryptoKeys.Next();
			hidden = (value ? 1 : 0) ^ key;
		}

		bool Value => (hidden ^ key) != 0;
		public static implicit operator ObscuredBool(bool v) => new ObscuredBool(v);
		public static implicit operator bool(ObscuredBool v) => v.Value;
		public bool Equals(ObscuredBool other) => Value == other.Value;
		public override bool Equals(object obj) => obj is ObscuredBool o && Equals(o);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString();
	}

	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		readonly int key;
		readonly char[] hidden;

		public ObscuredString(string value)
		{
			key = CryptoKeys.Next();
			hidden = value.ToCharArray();
			for (int i = 0; i < hidden.Length; i++)
				hidden[i] ^= (char)(key >> (i % 3 * 8));
		}

		string Value
		{
			get
			{
				var c = (char[])hidden.Clone();
				for (int i = 0; i < c.Length; i++)
					c[i] ^= (char)(key >> (i % 3 * 8));
				return new string(c);
			}
		}

		public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString(v);
		public static implicit operator string(ObscuredString v) => v?.Value;
		public static bool operator ==(ObscuredString a, ObscuredString b) => (string)a == (string)b;
		public static bool operator !=(ObscuredString a, ObscuredString b) => (string)a != (string)b;
		public bool Equals(ObscuredString other) => other is not null && Value == other.Value;
		public override bool Equals(object obj) => obj is ObscuredString o && Equals(o);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value;
	}

	[Serializable]
	public struct ObscuredVector3 : IEquatable<ObscuredVector3>
	{
		int key, hx, hy, hz;

		public ObscuredVector3(Vector3 value)
		{
			key = CryptoKeys.Next();
			hx = CryptoKeys.Bits(value.x) ^ key;
			hy = CryptoKeys.Bits(value.y) ^ key;
			hz = CryptoKeys.Bits(value.z) ^ key;
		}

		public float x => CryptoKeys.Float(hx ^ key);
		public float y => CryptoKeys.Float(hy ^ key);
		public float z => CryptoKeys.Float(hz ^ key);
		Vector3 Value => new Vector3(x, y, z);
		public static implicit operator ObscuredVector3(Vector3 v) => new ObscuredVector3(v);
		public static implicit operator Vector3(ObscuredVector3 v) => v.Value;
		public bool Equals(ObscuredVector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
		public override bool Equals(object obj) => obj is ObscuredVector3 o && Equals(o);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString();
	}
}
