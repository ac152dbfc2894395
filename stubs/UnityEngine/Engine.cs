// Stand-in for the Unity engine: the engine's frame, a class of the stand-in's own. The host fills the
// table of scene builders and runs Frame; Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public double due;
		}

		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		// Scaled seconds since the program began: WaitForSeconds and Invoke are due against it.
		internal static double clock;
		internal static string loading;
		static HashSet<(GameObject, Collider)> touching = new HashSet<(GameObject, Collider)>();
		const double early = 1e-4;

		/// <summary>Drops the old scene with its coroutines and Invoke calls, then builds the new one.</summary>
		public static void Load(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) {
				Console.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			objects.Clear();
			routines.Clear();
			invokes.Clear();
			touching.Clear();
			Application.loadedLevelName = name;
			build();
		}

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			clock += Time.deltaTime;
			var behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var behaviour in behaviours.Where(b => !b.started))
				if (behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}

			var now = new HashSet<(GameObject, Collider)>();
			// Only objects with both a Rigidbody and a Collider get OnCollisionEnter here, once
			// when a new overlap starts; Unity also sends it to the other object of the contact.
			foreach (var body in objects.Where(o => o.activeInHierarchy && o.GetComponent<Rigidbody>() != null && o.GetComponent<Collider>() != null).ToList())
				foreach (var other in Colliders().Where(c => c.gameObject != body && Overlap(body.GetComponent<Collider>(), c)))
					if (now.Add((body, other)) && !touching.Contains((body, other)))
						foreach (var behaviour in body.components.OfType<MonoBehaviour>().ToList())
							Call(behaviour, "OnCollisionEnter", new Collision { collider = other });
			touching = now;

			foreach (var behaviour in behaviours)
				if (behaviour.gameObject.activeInHierarchy)
					Call(behaviour, "Update");

			foreach (var invoke in invokes.Where(i => i.due <= clock + early).ToList()) {
				invokes.Remove(invoke);
				Call(invoke.owner, invoke.method);
			}
			foreach (var routine in routines.Where(r => r.due <= clock + early).ToList())
				if (routines.Contains(routine))
					Resume(routine);

			if (loading != null) {
				var name = loading;
				loading = null;
				Load(name);
			}
		}

		/// <summary>Calls a script's method by name, private ones too; what it throws is written to the console.</summary>
		public static void Call(MonoBehaviour behaviour, string method, params object[] arguments)
		{
			try {
				behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(behaviour, arguments);
			}
			catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		internal static void Resume(Routine routine)
		{
			try {
				if (routine.routine.MoveNext()) {
					routine.due = clock + ((routine.routine.Current as WaitForSeconds)?.seconds ?? 0);
					if (!routines.Contains(routine))
						routines.Add(routine);
					return;
				}
			}
			catch (Exception e) {
				Console.WriteLine(e.GetType().Name + ": " + e.Message);
			}
			routines.Remove(routine);
		}

		internal static IEnumerable<Collider> Colliders() =>
			objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();

		/// <summary>
		/// Contact here is axis-aligned box overlap, with rotation ignored and faces that merely
		/// touch not counting, where Unity's physics uses the colliders' real shapes.
		/// </summary>
		static bool Overlap(Collider a, Collider b)
		{
			for (int i = 0; i < 3; i++)
				if (Math.Abs(a.transform.position[i] - b.transform.position[i]) >= (a.size[i] + b.size[i]) / 2)
					return false;
			return true;
		}
	}
}
