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

	public class RuntimeAnimatorController : Object { }

	/// Parameters, layer weights and speed.
	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<int, float> layers = new Dictionary<int, float>();
		AnimationClip clip = new AnimationClip { name = "Idle" };
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		public bool applyRootMotion { get; set; }

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetLayerWeight(int layerIndex, float weight) { layers[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { float v; return layers.TryGetValue(layerIndex, out v) ? v : (layerIndex == 0 ? 1f : 0f); }
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) { return new[] { new AnimationInfo { clip = clip, weight = 1f } }; }

		internal override void CopyFrom(Component source, System.Func<object, object> map)
		{
			Animator s = (Animator)source;
			base.CopyFrom(source, map);
			bools = new Dictionary<string, bool>(s.bools); ints = new Dictionary<string, int>(s.ints);
			floats = new Dictionary<string, float>(s.floats); layers = new Dictionary<int, float>(s.layers);
		}
	}

	public class Avatar : Object { }

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public bool enableEmission { get; set; } = true;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { emitted += count; }
		public int emitted;
	}

	/// The older particle component.
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
		public int emitted;
		public void Emit() { emitted++; }
		public void Emit(int count) { emitted += count; }
	}
}
