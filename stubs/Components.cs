// Stand-in for the Unity engine's built-in components: renderers, bodies, colliders, animation, camera and audio. Nothing is drawn, simulated or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object, ICopy
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public object Copy() { return new Material { name = name, mainTexture = mainTexture, color = color }; }
	}

	public class Renderer : Component
	{
		public Material material = new Material { name = "default" };
		public int sortingOrder;
		public bool enabled = true;
	}

	// Forces and velocities are kept; nothing is simulated.
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, force, torque;
		public bool useGravity = true;
		public void AddForce(Vector3 f) { force = force + f; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddTorque(float x, float y, float z) { torque = torque + new Vector3(x, y, z); }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity, force;
		public void AddForce(Vector2 f) { force = new Vector2(force.x + f.x, force.y + f.y); }
	}

	public class Collider : Component { public bool enabled = true; }
	public class MeshCollider : Collider { }
	public class Collider2D : Component { }
	public class Collision { public Collider collider; }
	public class Collision2D { public Collider2D collider; }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState : ICopy
	{
		public string name;
		public WrapMode wrapMode;
		public float time, normalizedTime, speed = 1;
		public object Copy() { return new AnimationState { name = name, wrapMode = wrapMode, time = time, normalizedTime = normalizedTime, speed = speed }; }
	}

	// Named states; the clips and their events belong to the host, which fires the events.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;

		/// <summary>
		/// A name with no state gets a new state added here, unlike Unity, which gives null for a
		/// state the component lacks.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		/// <summary>
		/// This stub answers true for any name, even one with no clip, unlike Unity, which answers
		/// false when the clip is missing.
		/// </summary>
		public bool Play(string name)
		{
			playing = name;
			Console.WriteLine("[anim] " + gameObject.name + " plays " + name);
			return true;
		}

		public AnimationState PlayQueued(string name)
		{
			Console.WriteLine("[anim] " + gameObject.name + " queues " + name);
			return this[name];
		}
	}

	// One fixed orthographic projection: 100 pixels a unit, the origin at the middle of the screen.
	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x * 100 + Screen.width / 2f, p.y * 100 + Screen.height / 2f, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3((p.x - Screen.width / 2f) / 100, (p.y - Screen.height / 2f) / 100, p.z); }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("[sound] " + (clip != null ? clip.name : "none")); }
	}
}
