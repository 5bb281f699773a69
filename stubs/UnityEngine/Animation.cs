// Stand-in for the Unity engine's animation and sound (not on these machines, served by no registry):
// clips have a name and a length and nothing to draw or hear; states advance with time and fire their
// events, a cross-fade lets the others of the layer play on for its fade, a source plays for its
// clip's length.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal readonly List<AnimationEvent> eventos = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { eventos.Add(evt); }
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1;
		public WrapMode wrapMode;
		public int layer;
		public float weight = 1;
		public float time;
		public bool enabled;
		public float length { get { return clip.length; } }
		internal bool recienEmpezado;
		/// <summary>When a cross-fade away from it stops it; -1 when it is not fading out.</summary>
		internal float finFundido = -1;
	}

	public class Animation : Behaviour
	{
		List<AnimationState> estados = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			estados.Add(new AnimationState { name = newName, clip = clip });
		}

		public AnimationState this[string name] { get { return estados.FirstOrDefault(e => e.name == name); } }

		public bool IsPlaying(string name) { AnimationState e = this[name]; return e != null && e.enabled; }

		/// <summary>Plays it and stops the others on its layer; a clip already playing is not rewound.</summary>
		public bool Play(string animation)
		{
			AnimationState e = this[animation];
			if (e == null) return false;
			foreach (AnimationState o in estados)
				if (o != e && o.layer == e.layer) o.enabled = false;
			Seguir(e);
			return true;
		}

		/// <summary>It plays on, no longer fading out; one that was stopped starts from 0.</summary>
		void Seguir(AnimationState e)
		{
			e.finFundido = -1;
			if (!e.enabled)
			{
				e.enabled = true;
				e.time = 0;
				e.recienEmpezado = true;
			}
		}

		/// <summary>Plays it; the others playing on its layer go on (and fire their events) for the fade of
		/// 0.3 s, then stop.</summary>
		public void CrossFade(string animation)
		{
			AnimationState e = this[animation];
			if (e == null) return;
			foreach (AnimationState o in estados)
				if (o != e && o.layer == e.layer && o.enabled && o.finFundido < 0) o.finFundido = Time.time + 0.3f;
			Seguir(e);
		}

		public void Stop() { foreach (AnimationState e in estados) e.enabled = false; }
		public void Stop(string name) { AnimationState e = this[name]; if (e != null) e.enabled = false; }
		public void Sample() { }

		/// <summary>One frame: time grows by deltaTime × speed and the events reached fire.</summary>
		internal void Avanzar(float dt)
		{
			foreach (AnimationState e in estados.ToList())
			{
				if (!e.enabled) continue;
				if (e.finFundido >= 0 && Time.time >= e.finFundido) { e.enabled = false; continue; }
				float antes = e.time, largo = e.clip.length;
				bool inicio = e.recienEmpezado;
				e.recienEmpezado = false;
				float despues = antes + dt * e.speed;
				Disparar(e, antes, System.Math.Min(despues, largo), inicio);
				if (despues < largo) { e.time = despues; continue; }
				if (e.wrapMode == WrapMode.Loop && largo > 0)
				{
					e.time = despues % largo;
					Disparar(e, 0, e.time, true);
				}
				else if (e.wrapMode == WrapMode.ClampForever) e.time = largo;
				else { e.time = 0; e.enabled = false; }
			}
		}

		void Disparar(AnimationState e, float desde, float hasta, bool incluirDesde)
		{
			foreach (AnimationEvent ev in e.clip.eventos.ToList())
				if ((ev.time > desde || (incluirDesde && ev.time >= desde)) && ev.time <= hasta)
					gameObject.SendMessage(ev.functionName);
		}

		internal override void CopiarDe(Component original)
		{
			estados = ((Animation)original).estados.Select(e => new AnimationState
			{
				name = e.name, clip = e.clip, speed = e.speed, wrapMode = e.wrapMode, layer = e.layer, weight = e.weight
			}).ToList();
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		float hasta = -1;

		public void Play()
		{
			hasta = clip == null ? -1 : Time.time + clip.length;
		}

		public void Stop() { hasta = -1; }
		public bool isPlaying { get { return Time.time < hasta; } }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
