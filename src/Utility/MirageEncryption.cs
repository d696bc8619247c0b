/*
 * Wraps a string as prefix, then the UTF-8 base64 of the value, then suffix. It reverses this by
 * cutting the prefix and suffix lengths off before decoding.
 */
using UnityEngine;
using System;
using System.Text;

namespace Utility {
	public class MirageEncryption {
		public static string Base64Encode (string plainText) {
			var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
			return System.Convert.ToBase64String(plainTextBytes);
		}

		public static string Base64Decode (string base64EncodedData) {
			var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
			return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
		}

		/// <summary>
		/// For example, Encrypt("a", "z", "5") gives "aNQ==z".
		/// </summary>
		public static string Encrypt (string p_prefix, string p_suffix, string p_value) {
			return (p_prefix + Base64Encode(p_value) + p_suffix);
		}

		public static string Decrypt (string p_prefix, string p_suffix, string p_value) {
			// Only the lengths of p_prefix and p_suffix are used; a value shorter than both
			// together makes Substring throw.
			return Base64Decode(p_value.Substring(p_prefix.Length, p_value.Length - (p_prefix.Length + p_suffix.Length)));
		}
	}
}
