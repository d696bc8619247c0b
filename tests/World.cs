using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Reflection;
using System.Reflection.Emit;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// A fresh game world for one test: the game's static state back to its first values, a new prefs file,
	/// and the host session started as a player starts it.
	/// </summary>
	public sealed class World : IDisposable
	{
		public readonly Session Session;
		public readonly string PrefsPath;

		public World(string scene = null, string server = "http://127.0.0.1:9", int seed = 1, string prefs = null)
		{
			ResetGameStatics();
			Facebook.FacebookAccount.Clear();
			PrefsPath = prefs ?? Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N") + ".prefs");
			Session = new Session(new Settings { Server = server, Prefs = PrefsPath, Seed = seed, Scene = scene });
		}

		public string Do(params string[] lines)
		{
			string output = "";
			foreach (string line in lines)
				output += Session.Execute(line) + "\n";
			return output;
		}

		public string Show()
		{
			return Session.Show();
		}

		/// <summary>Runs frames until the condition holds or the game time runs out.</summary>
		public bool WaitFor(Func<bool> condition, float seconds = 30f)
		{
			for (float t = 0; t < seconds; t += EngineHost.FrameTime) {
				if (condition())
					return true;
				EngineHost.Frame();
			}
			return condition();
		}

		/// <summary>Every static field of the game's own classes back to its initial value.</summary>
		static void ResetGameStatics()
		{
			Type[] closed = { typeof(RedundantType<ObscuredInt>), typeof(RedundantType<ObscuredFloat>), typeof(RedundantType<ObscuredBool>), typeof(RedundantType<ObscuredString>) };
			foreach (Type t in typeof(NetManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).Concat(closed)) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer != null) {
					// ConstructorInfo.Invoke does not run a type initializer twice: call it from emitted code.
					DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, t.Module, true);
					ILGenerator il = init.GetILGenerator();
					il.Emit(OpCodes.Call, t.TypeInitializer);
					il.Emit(OpCodes.Ret);
					init.Invoke(null, null);
				}
			}
		}

		public void Dispose()
		{
			EngineHost.Reset();
			if (File.Exists(PrefsPath))
				File.Delete(PrefsPath);
		}
	}
}
