// Stand-in for the EZCameraShake asset (not on these machines), written from the game's calls:
// each frame the shaker offsets its own transform's local position and rotation by its live shakes.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShakeInstance
	{
		public Vector3 PositionInfluence = Vector3.one;

		public Vector3 RotationInfluence = Vector3.one;

		internal float magnitude, roughness, fadeInTime, fadeOutTime, age, tick, seed;

		/// <summary>Rises from 0 to 1 over the fade-in, then falls back to 0 over the fade-out.</summary>
		internal float Fade => age < fadeInTime ? age / fadeInTime : 1 - (age - fadeInTime) / fadeOutTime;

		/// <summary>Smooth noise from -1 to 1 on each axis, varying at roughness speed.</summary>
		internal Vector3 Noise => new Vector3(Mathf.Sin(tick + seed), Mathf.Sin(1.3f * tick + 2 * seed), Mathf.Sin(1.7f * tick + 3 * seed));
	}

	public class CameraShaker : MonoBehaviour
	{
		public static CameraShaker Instance;

		protected List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();

		private void Awake()
		{
			Instance = this;
		}

		public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
		{
			var shake = new CameraShakeInstance { magnitude = magnitude, roughness = roughness, fadeInTime = fadeInTime, fadeOutTime = fadeOutTime, seed = Random.Range(0, 100) };
			shakes.Add(shake);
			return shake;
		}

		private void Update()
		{
			Vector3 position = Vector3.zero, rotation = Vector3.zero;
			foreach (var shake in shakes)
			{
				shake.age += Time.deltaTime;
				shake.tick += Time.deltaTime * shake.roughness;
				Vector3 offset = shake.Noise * (shake.magnitude * Mathf.Max(0, shake.Fade));
				position += Vector3.Scale(offset, shake.PositionInfluence);
				rotation += Vector3.Scale(offset, shake.RotationInfluence);
			}
			// A shake that has faded out is dropped, and with none left the offset is zero.
			shakes.RemoveAll(s => s.age >= s.fadeInTime + s.fadeOutTime);
			transform.localPosition = position;
			transform.localRotation = Quaternion.Euler(rotation);
		}
	}
}
