// Engine stand-in: animation, audio and particles. They keep their state; nothing plays aloud or draws.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public struct AnimationInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	/// Parameters, layer weights and speed, and the stand-in's whole animation system: turning a bool
	/// parameter on starts the standard clip; while it plays, each curve-driven float follows the standard
	/// curve (0, up to 1.5 at mid-clip, back to 0 at the end), advanced each frame by deltaTime * speed.
	/// The clip starts again from 0 while the bool that started it is still on (the state is re-entered).
	/// Another bool turned on while the clip's own bool is still on waits for the clip's end (a transition
	/// on exit time, as a combo's next move), then plays its clip through.
	public class Animator : Behaviour
	{
		/// The length in seconds of the one clip every state plays.
		public const float ClipLength = 1f;
		/// The curve's peak, at mid-clip.
		public const float CurvePeak = 1.5f;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<int, float> layers = new Dictionary<int, float>();
		HashSet<string> curves = new HashSet<string>();
		AnimationClip clip = new AnimationClip { name = "Clip", length = ClipLength };
		float clipTime = -1f; // -1: no clip playing
		string clipBool; // the bool that started the clip
		Queue<string> next = new Queue<string>(); // bools waiting for the clip's end
		public float speed { get; set; } = 1f;

		/// Stand-in: declares float parameters the clips drive with their curve (as a controller whose
		/// clips have a curve of that name does), e.g. "Timing_Curve". The host's prefabs call it.
		public void DriveByCurve(params string[] names) { curves.UnionWith(names); }

		/// A bool turned on starts the clip, except a side flag ("Hit_Side_Right"), which only picks a
		/// side, as a controller's side parameter starts no state.
		public void SetBool(string name, bool value)
		{
			if (value && !GetBool(name) && !name.Contains("_Side_"))
			{
				if (clipTime >= 0f && clipBool != name && GetBool(clipBool)) next.Enqueue(name);
				else { clipTime = 0f; clipBool = name; Curve(); }
			}
			bools[name] = value;
		}
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetLayerWeight(int layerIndex, float weight) { layers[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { float v; return layers.TryGetValue(layerIndex, out v) ? v : (layerIndex == 0 ? 1f : 0f); }
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) { return new[] { new AnimationInfo { clip = clip, weight = 1f } }; }

		/// One frame of the animation (the engine's animation update, after Update).
		internal void Advance(float deltaTime)
		{
			if (clipTime < 0f) return;
			clipTime += deltaTime * speed;
			if (clipTime >= clip.length)
			{
				if (next.Count > 0) { clipBool = next.Dequeue(); clipTime = 0f; }
				else clipTime = GetBool(clipBool) ? 0f : -1f;
			}
			Curve();
		}
		/// Sets the curve-driven floats to the curve's value at the clip time (0 when no clip plays).
		void Curve()
		{
			float u = clipTime < 0f ? 0f : clipTime / clip.length;
			foreach (string c in curves) floats[c] = CurvePeak * (1f - Mathf.Abs(2f * u - 1f));
		}

		internal override void CopyFrom(Component source, System.Func<object, object> map)
		{
			Animator s = (Animator)source;
			base.CopyFrom(source, map);
			bools = new Dictionary<string, bool>(s.bools); ints = new Dictionary<string, int>(s.ints);
			floats = new Dictionary<string, float>(s.floats); layers = new Dictionary<int, float>(s.layers);
			curves = new HashSet<string>(s.curves);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// The older particle component.
	public class ParticleEmitter : Component
	{
		public void Emit() { }
	}
}
