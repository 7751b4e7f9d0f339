// Stand-in for the Unity engine (Unity is not on these machines): the frame loop, coroutines and
// simple box physics. StandInEngine is the one part that Unity lacks: the host calls it to run
// frames and to clear the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class StandInEngine
	{
		internal static List<GameObject> objects = new List<GameObject>();

		internal static List<Routine> routines = new List<Routine>();

		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static int frame;

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			int resumeFrame;
			float resumeTime;

			public void Step()
			{
				routines.Remove(this);
				if (!routine.MoveNext()) return;
				resumeFrame = frame + 1;
				resumeTime = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
				routines.Add(this);
			}

			public bool Due => frame >= resumeFrame && Time.time >= resumeTime - 1e-4f;
		}

		static List<MonoBehaviour> Active => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		static void Send(string message)
		{
			foreach (var behaviour in Active)
				if (behaviour.started && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) behaviour.Send(message);
		}

		/// <summary>
		/// One frame: Awake and OnEnable to new behaviours on active objects, Start before their
		/// first update, FixedUpdate, trigger checks, Update, coroutines, then Time moves on.
		/// </summary>
		public static void RunFrame()
		{
			foreach (var behaviour in Active) behaviour.Wake();
			foreach (var behaviour in Active.Where(b => b.awoken && !b.started))
			{
				behaviour.started = true;
				behaviour.Send("Start");
			}
			Send("FixedUpdate");
			CheckTriggers();
			Send("Update");
			foreach (var routine in routines.ToList())
				if (routines.Contains(routine) && routine.Due) routine.Step();
			frame++;
			Time.time += Time.deltaTime;
		}

		public static void Run(float seconds)
		{
			for (float end = Time.time + seconds; Time.time < end - 1e-4f;) RunFrame();
		}

		/// <summary>Destroys every object and starts time again from zero.</summary>
		public static void ClearScene()
		{
			foreach (var go in objects.ToList()) Object.Destroy(go);
			routines.Clear();
			touching.Clear();
			frame = 0;
			Time.time = 0;
		}

		internal static IEnumerable<BoxCollider> Boxes => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>());

		/// <summary>Sends OnTriggerEnter to both objects once when two boxes, one a trigger, begin to overlap.</summary>
		static void CheckTriggers()
		{
			var boxes = Boxes.ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					var pair = (boxes[i], boxes[j]);
					if (!(boxes[i].isTrigger || boxes[j].isTrigger) || !boxes[i].Overlaps(boxes[j])) continue;
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					foreach (var b in boxes[i].gameObject.components.OfType<MonoBehaviour>().ToList()) b.Send("OnTriggerEnter", boxes[j]);
					foreach (var b in boxes[j].gameObject.components.OfType<MonoBehaviour>().ToList()) b.Send("OnTriggerEnter", boxes[i]);
				}
			}
			touching = now;
		}
	}

	public class Collider : Component { }

	/// <summary>An axis-aligned box at the transform's position.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;

		public Vector3 size = Vector3.one;

		public bool isTrigger;

		Vector3 Min => transform.position + center - size / 2;

		Vector3 Max => transform.position + center + size / 2;

		internal bool Overlaps(BoxCollider other) =>
			Min.x < other.Max.x && other.Min.x < Max.x && Min.y < other.Max.y && other.Min.y < Max.y && Min.z < other.Max.z && other.Min.z < Max.z;

		/// <summary>Where the ray enters the box; a ray that starts inside does not enter it.</summary>
		internal bool Enter(Ray ray, out float distance)
		{
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { Min.x, Min.y, Min.z }, max = { Max.x, Max.y, Max.z };
			float enter = float.MinValue, exit = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(direction[i]) < 1e-8f)
				{
					if (origin[i] < min[i] || origin[i] > max[i]) enter = float.MaxValue;
					continue;
				}
				float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
				enter = Math.Max(enter, Math.Min(a, b));
				exit = Math.Min(exit, Math.Max(a, b));
			}
			distance = enter;
			return enter >= 0 && enter <= exit;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;

		public float distance;

		public Collider collider;

		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		/// <summary>The nearest box on the mask's layers within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (var box in StandInEngine.Boxes)
			{
				if ((layerMask & (1 << box.gameObject.layer)) != 0 && box.Enter(ray, out float distance) && distance <= maxDistance && distance < hit.distance)
					hit = new RaycastHit { collider = box, distance = distance, point = ray.origin + ray.direction * distance };
			}
			return hit.collider != null;
		}
	}
}
