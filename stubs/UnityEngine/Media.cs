// Stand-in for the Unity engine: renderers, materials, textures, animation, particles and audio (no drawing, no sound).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public sealed class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		Material mMaterial;

		public bool enabled = true;

		// レンダラーごとの複製
		public Material material {
			// The first read makes a new white Material with no texture, named after the renderer.
			// Unity instead returns a copy of the renderer's shared material.
			get { return mMaterial ?? (mMaterial = new Material { name = name }); }
		}

		internal override void CopyFrom (Component source)
		{
			Renderer r = (Renderer)source;
			enabled = r.enabled;
			Material m = r.material;
			mMaterial = new Material { name = m.name, color = m.color, mainTexture = m.mainTexture };
		}
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode = WrapMode.Once;
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public float speed = 1f;
		public float length { get; internal set; }
		public WrapMode wrapMode;
		public float time;
		public bool enabled { get; internal set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> mStates = new List<AnimationState> ();

		public AnimationState this [string name] {
			get { return mStates.Find (s => s.name == name); }
		}

		public void AddClip (AnimationClip clip, string newName)
		{
			mStates.Add (new AnimationState { name = newName, length = clip.length, wrapMode = clip.wrapMode });
		}

		public IEnumerator GetEnumerator ()
		{
			return mStates.GetEnumerator ();
		}

		public bool isPlaying {
			get { return mStates.Exists (s => s.enabled); }
		}

		// 一つのクリップだけ再生し、他は止める（再生中なら続ける）
		public bool Play (string animation)
		{
			AnimationState state = this [animation];
			if (state == null) {
				Debug.Log ("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in mStates) {
				if (s != state) {
					s.enabled = false;
				}
			}
			if (!state.enabled) {
				state.enabled = true;
				state.time = 0f;
			}
			return true;
		}

		public void CrossFade (string animation)
		{
			Play (animation);
		}

		public void CrossFade (string animation, float fadeLength)
		{
			// fadeLength is ignored and the switch is instant, unlike Unity, which blends the
			// clips over that time.
			Play (animation);
		}

		// 一回きりのクリップは length / speed で止まる
		internal void Advance (float dt)
		{
			foreach (AnimationState s in mStates) {
				if (!s.enabled) {
					continue;
				}
				s.time += dt * s.speed;
				if (s.wrapMode != WrapMode.Loop && s.time >= s.length) {
					s.enabled = false;
				}
			}
		}

		internal override void CopyFrom (Component source)
		{
			Animation a = (Animation)source;
			enabled = a.enabled;
			foreach (AnimationState s in a.mStates) {
				mStates.Add (new AnimationState { name = s.name, length = s.length, wrapMode = s.wrapMode, speed = s.speed });
			}
		}
	}

	public sealed class ParticleSystem : Component
	{
		float mEnd;
		bool mPlaying;

		public float duration = 1f;
		public bool loop;

		public bool isPlaying {
			get { return mPlaying && (loop || Time.time < mEnd); }
		}

		public void Play ()
		{
			mPlaying = true;
			mEnd = Time.time + duration;
		}

		public void Stop ()
		{
			mPlaying = false;
		}

		internal override void CopyFrom (Component source)
		{
			duration = ((ParticleSystem)source).duration;
			loop = ((ParticleSystem)source).loop;
		}
	}

	public sealed class AudioClip : Object
	{
		public float length = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		float mStart;
		float mPausedAt = -1f;
		bool mPlaying;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;

		public bool isPlaying {
			get { return mPlaying && mPausedAt < 0f && (loop || clip == null || Time.realtimeSinceStartup - mStart < clip.length); }
		}

		// 再生位置（秒）
		public float time {
			get {
				if (!mPlaying || clip == null) {
					return 0f;
				}
				float t = (mPausedAt >= 0f ? mPausedAt : Time.realtimeSinceStartup) - mStart;
				return loop ? Mathf.Repeat (t, clip.length) : Mathf.Min (t, clip.length);
			}
		}

		public void Play ()
		{
			if (mPlaying && mPausedAt >= 0f) {
				mStart += Time.realtimeSinceStartup - mPausedAt;
			} else {
				mStart = Time.realtimeSinceStartup;
			}
			mPausedAt = -1f;
			mPlaying = true;
			if (clip != null && !loop) {
				Host.sounds.Add (volume > 0f ? clip.name : clip.name + " (muted)");
			}
		}

		public void Stop ()
		{
			mPlaying = false;
			mPausedAt = -1f;
		}

		public void Pause ()
		{
			if (mPlaying && mPausedAt < 0f) {
				mPausedAt = Time.realtimeSinceStartup;
			}
		}

		internal override void CopyFrom (Component source)
		{
			AudioSource a = (AudioSource)source;
			clip = a.clip;
			volume = a.volume;
			loop = a.loop;
			playOnAwake = a.playOnAwake;
		}
	}
}
