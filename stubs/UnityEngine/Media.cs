// A stand-in for the Unity engine: sound, particles, renderers, materials, meshes, cameras, lights,
// text and the animator, all plain: they hold and advance their state but draw and play nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Internal Advance, Render and Tick are the per-frame steps of these classes, and ToString
	/// gives an invariant-culture dump of their state. The Copy overrides clear per-instance flags,
	/// so a clone made by Instantiate gets its own material, mesh and playback state.
	/// </summary>
	static class Text
	{
		internal static string F(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }
		internal static string Join<T>(IEnumerable<KeyValuePair<string, T>> pairs, Func<T, string> show)
		{
			return string.Join(" ", pairs.Select(p => p.Key + "=" + show(p.Value)));
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public override string ToString() { return base.ToString() + " volume=" + Text.F(volume); }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		public int priority = 128;
		public float time;
		bool playing;
		internal string lastOneShot;
		internal bool awake;

		public bool isPlaying { get { return playing; } }

		public void Play() { time = 0; playing = clip != null; }
		public void Stop() { time = 0; playing = false; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot == null) return;
			// Only the clip's name is recorded, and isPlaying and time do not change; Unity plays
			// the clip alongside any current playback.
			lastOneShot = oneShot.name;
		}

		// The playback position moves with the pitch; a clip that does not loop ends.
		internal void Advance(float dt)
		{
			if (!playing || !enabled) return;
			time += dt * pitch;
			if (time < clip.length) return;
			if (loop && clip.length > 0) time %= clip.length;
			else Stop();
		}

		internal override Component Copy()
		{
			AudioSource c = (AudioSource)base.Copy();
			c.awake = false;
			return c;
		}

		public override string ToString()
		{
			return base.ToString() + " clip=" + (clip == null ? "none" : clip.name) + " playing=" + playing + " time=" + Text.F(time) + " volume=" + Text.F(volume) +
				" pitch=" + Text.F(pitch) + " loop=" + loop + " lastOneShot=" + (lastOneShot ?? "none");
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float playbackSpeed = 1;
		public bool playOnAwake = true;
		internal float startLifetime = 5;
		internal bool awake;
		internal bool playing, paused, alive;
		float stoppedAt;

		public bool isPlaying { get { return playing; } }

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = p.alive = true; p.paused = false; } }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) if (p.playing) { p.playing = false; p.paused = true; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = p.paused = false; p.stoppedAt = Time.time; } }
		public void Clear(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.alive = false; }

		internal override Component Copy()
		{
			ParticleSystem c = (ParticleSystem)base.Copy();
			c.awake = false;
			return c;
		}

		// Stopped particles live out their lifetime.
		public bool IsAlive() { return alive && (playing || paused || Time.time - stoppedAt < startLifetime); }

		public override string ToString()
		{
			return (playing ? "playing" : paused ? "paused" : "stopped") + " alive=" + IsAlive() + " enableEmission=" + enableEmission + " playbackSpeed=" + Text.F(playbackSpeed);
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// The size only goes into the name, with no pixels allocated and no width or height to
		/// read back, unlike Unity's Texture2D.
		/// </summary>
		public Texture2D(int width, int height) { name = "texture " + width + "x" + height; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { name = "render texture " + width + "x" + height; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; properties = new Dictionary<string, object>(source.properties); }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetFloat(string property, float value) { properties[property] = value; }
		public float GetFloat(string property) { return properties.TryGetValue(property, out object v) && v is float f ? f : 0; }
		public void SetVector(string property, Vector3 value) { properties[property] = value; }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		internal Texture GetTexture(string property) { return properties.TryGetValue(property, out object v) ? v as Texture : null; }

		public override string ToString()
		{
			return name + "{" + Text.Join(properties, v => v is float f ? Text.F(f) : v is Object o ? (o ? o.name : "none") : Convert.ToString(v, CultureInfo.InvariantCulture)) + "}";
		}
	}

	public class Renderer : Behaviour
	{
		Material shared;
		bool instanced;

		public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }

		// The first use makes this renderer's own copy of the shared material, as in Unity.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					shared = new Material(shared ?? new Material("Default-Material")) { name = (shared ? shared.name : "Default-Material") + " (Instance)" };
					instanced = true;
				}
				return shared;
			}
			set { shared = value; instanced = true; }
		}

		/// <summary>
		/// Here this depends only on the enabled flag and active state, while in Unity it is true
		/// only while some camera renders the object.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		internal override Component Copy()
		{
			Renderer c = (Renderer)base.Copy();
			c.instanced = false;
			return c;
		}

		public override string ToString() { return base.ToString() + " material=" + (shared ? shared.ToString() : "none"); }
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public override string ToString() { return base.ToString() + " color=" + color; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		internal Dictionary<int, float> weights = new Dictionary<int, float>();
		public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }

		internal override Component Copy()
		{
			SkinnedMeshRenderer c = (SkinnedMeshRenderer)base.Copy();
			c.weights = new Dictionary<int, float>(weights);
			return c;
		}

		public override string ToString() { return base.ToString() + " blendShapes={" + string.Join(" ", weights.Select(w => w.Key + "=" + Text.F(w.Value))) + "}"; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public override string ToString() { return "text=" + text; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public override string ToString() { return base.ToString() + " intensity=" + Text.F(intensity); }
	}

	public class Mesh : Object
	{
		internal Vector3[] verts = new Vector3[0];
		internal int[] tris = new int[0];
		Vector3 boundsMin, boundsMax;
		bool boundsValid;

		public Mesh() { name = "mesh"; }

		MeshTree tree;

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); boundsValid = false; tree = null; } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); tree = null; } }

		internal MeshTree Tree { get { return tree ?? (tree = new MeshTree(verts, tris)); } }

		// Shading is the renderer's part.
		public void RecalculateNormals() { }

		public void RecalculateBounds()
		{
			boundsMin = boundsMax = verts.Length > 0 ? verts[0] : Vector3.zero;
			foreach (Vector3 v in verts)
			{
				boundsMin = new Vector3(Math.Min(boundsMin.x, v.x), Math.Min(boundsMin.y, v.y), Math.Min(boundsMin.z, v.z));
				boundsMax = new Vector3(Math.Max(boundsMax.x, v.x), Math.Max(boundsMax.y, v.y), Math.Max(boundsMax.z, v.z));
			}
			boundsValid = true;
		}

		internal void LocalBounds(out Vector3 min, out Vector3 max)
		{
			if (!boundsValid) RecalculateBounds();
			min = boundsMin; max = boundsMax;
		}

		// Merges the meshes, each moved by its matrix, into this one.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<int> t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int offset = v.Count;
				v.AddRange(ci.mesh.verts.Select(p => ci.transform.MultiplyPoint3x4(p)));
				t.AddRange(ci.mesh.tris.Select(i => i + offset));
			}
			tris = t.ToArray();
			vertices = v.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool owned;

		// The first use gives this filter its own copy of the shared mesh, as in Unity.
		public Mesh mesh
		{
			get
			{
				if (!owned && sharedMesh != null) sharedMesh = new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.verts, triangles = sharedMesh.tris };
				owned = true;
				return sharedMesh;
			}
			set { sharedMesh = value; owned = true; }
		}

		internal override Component Copy()
		{
			MeshFilter c = (MeshFilter)base.Copy();
			c.owned = false;
			return c;
		}

		public override string ToString() { return "mesh=" + (sharedMesh ? sharedMesh.name + " (" + sharedMesh.verts.Length + " vertices, " + sharedMesh.tris.Length / 3 + " triangles)" : "none"); }
	}

	public enum DepthTextureMode { None, Depth }

	public class Camera : Behaviour
	{
		public DepthTextureMode depthTextureMode;
		internal float fieldOfView = 60;
		RenderTexture source, destination;

		/// <summary>
		/// This is always the screen height here; Unity gives the pixel height of the camera's
		/// viewport rect.
		/// </summary>
		public int pixelHeight { get { return Host.ScreenHeight; } }

		public static Camera main
		{
			get { return Host.cameras.FirstOrDefault(c => c.enabled && !c.destroyed && c.tag == "MainCamera" && c.gameObject.activeInHierarchy); }
		}

		// A perspective camera: the point at that pixel and at depth z in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float tan = (float)Math.Tan(fieldOfView * Math.PI / 360), aspect = (float)Host.ScreenWidth / Host.ScreenHeight;
			float x = (p.x / Host.ScreenWidth * 2 - 1) * tan * aspect * p.z, y = (p.y / Host.ScreenHeight * 2 - 1) * tan * p.z;
			return transform.position + transform.rotation * new Vector3(x, y, p.z);
		}

		// Each frame, the image effects on the camera get their OnRenderImage call.
		internal void Render()
		{
			if (!gameObject.activeInHierarchy) return;
			if (source == null) { source = new RenderTexture(Host.ScreenWidth, Host.ScreenHeight, 24); destination = new RenderTexture(Host.ScreenWidth, Host.ScreenHeight, 24); }
			foreach (Component c in gameObject.components.ToArray())
				if (c is MonoBehaviour mb && mb.enabled && mb.started)
				{
					System.Reflection.MethodInfo m = Host.FindMethod(mb.GetType(), "OnRenderImage");
					if (m != null) Host.Invoke(mb, m, new object[] { source, destination });
				}
		}

		public override string ToString() { return base.ToString() + " depthTextureMode=" + depthTextureMode; }
	}

	public static class Graphics
	{
		// A renderer stand-in: no pixels are drawn.
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
	}

	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		readonly Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

		// Linear between keys, held flat outside them.
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	// Holds its parameters and sends the clips' animation events from the host's table.
	public class Animator : Behaviour
	{
		public float speed = 1;
		internal Dictionary<string, float> floats = new Dictionary<string, float>();
		internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<int, float> layers = new Dictionary<int, float>();
		Dictionary<string, float> cycles = new Dictionary<string, float>();
		internal List<string> triggers = new List<string>();
		List<KeyValuePair<float, string>> pending = new List<KeyValuePair<float, string>>();
		internal float lookAtWeight;

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }

		public void SetBool(string name, bool value)
		{
			bool was = bools.TryGetValue(name, out bool b) && b;
			bools[name] = value;
			if (value && !was) Schedule(name);
		}

		public void SetTrigger(string name) { triggers.Add(name); Schedule(name); }
		public void SetLayerWeight(int layer, float weight) { layers[layer] = weight; }
		public float GetLayerWeight(int layer) { return layers.TryGetValue(layer, out float w) ? w : layer == 0 ? 1 : 0; }
		public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
		/// <summary>
		/// This call and the three IK setters below ignore their arguments and store nothing, while
		/// Unity uses them to pose the avatar in its IK pass.
		/// </summary>
		public void SetLookAtPosition(Vector3 position) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float weight) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float weight) { }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { }

		void Schedule(string parameter)
		{
			if (Host.animationEvents.TryGetValue(parameter, out var events))
				foreach (var e in events) pending.Add(new KeyValuePair<float, string>(Time.time + e.Key, e.Value));
		}

		internal void Tick()
		{
			if (!enabled) return;
			foreach (var e in pending.Where(e => Time.time >= e.Key).ToList())
			{
				pending.Remove(e);
				gameObject.SendMessage(e.Value);
			}
			foreach (var entry in Host.animationEvents)
			{
				if (!floats.TryGetValue(entry.Key, out float value) || value <= 0.5f) continue;
				foreach (var e in entry.Value)
				{
					string key = entry.Key + "/" + e.Value;
					cycles[key] = (cycles.TryGetValue(key, out float t) ? t : 0) + Time.deltaTime;
					if (cycles[key] >= e.Key) { cycles[key] -= e.Key; gameObject.SendMessage(e.Value); }
				}
			}
		}

		internal override Component Copy()
		{
			Animator c = (Animator)base.Copy();
			c.floats = new Dictionary<string, float>(floats);
			c.bools = new Dictionary<string, bool>(bools);
			c.layers = new Dictionary<int, float>(layers);
			c.cycles = new Dictionary<string, float>();
			c.triggers = new List<string>();
			c.pending = new List<KeyValuePair<float, string>>();
			return c;
		}

		public override string ToString()
		{
			return base.ToString() + " speed=" + Text.F(speed) + " floats{" + Text.Join(floats, Text.F) + "} bools{" + Text.Join(bools, b => b.ToString()) +
				"} triggers[" + string.Join(", ", triggers) + "] layers{" + string.Join(" ", layers.Select(l => l.Key + "=" + Text.F(l.Value))) + "} lookAtWeight=" + Text.F(lookAtWeight);
		}
	}
}
