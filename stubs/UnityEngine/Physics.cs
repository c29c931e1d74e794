// A stand-in for the Unity engine: colliders with real shapes (boxes, spheres, capsules, triangle
// meshes), raycasts and overlap checks, trigger messages, rigidbodies, the character controller and
// the navigation agent, all plain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A bounding-volume tree over a mesh's triangles, so that rays and distance queries visit few.
	sealed class MeshTree
	{
		struct Node { public Vector3 min, max; public int left, right, start, count; }

		readonly List<Node> nodes = new List<Node>();
		readonly int[] order;

		internal MeshTree(Vector3[] v, int[] tri)
		{
			order = new int[tri.Length / 3];
			Vector3[] centres = new Vector3[order.Length];
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = i * 3;
				centres[i] = (v[tri[i * 3]] + v[tri[i * 3 + 1]] + v[tri[i * 3 + 2]]) / 3;
			}
			if (order.Length > 0) Build(0, order.Length, v, tri, centres);
		}

		int Build(int start, int count, Vector3[] v, int[] tri, Vector3[] centres)
		{
			Node node = new Node { start = start, count = count, left = -1, right = -1, min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
			for (int i = start; i < start + count; i++)
				for (int k = 0; k < 3; k++)
				{
					Vector3 p = v[tri[order[i] + k]];
					node.min = new Vector3(Math.Min(node.min.x, p.x), Math.Min(node.min.y, p.y), Math.Min(node.min.z, p.z));
					node.max = new Vector3(Math.Max(node.max.x, p.x), Math.Max(node.max.y, p.y), Math.Max(node.max.z, p.z));
				}
			int index = nodes.Count;
			nodes.Add(node);
			if (count > 8)
			{
				Vector3 size = node.max - node.min;
				Func<Vector3, float> axis = size.x >= size.y && size.x >= size.z ? (Func<Vector3, float>)(c => c.x) : size.y >= size.z ? c => c.y : c => c.z;
				Array.Sort(order, start, count, Comparer<int>.Create((a, b) => axis(centres[a / 3]).CompareTo(axis(centres[b / 3]))));
				node.left = Build(start, count / 2, v, tri, centres);
				node.right = Build(start + count / 2, count - count / 2, v, tri, centres);
				node.count = 0;
				nodes[index] = node;
			}
			return index;
		}

		// Hands each triangle (its first index) under the boxes that pass the test to visit.
		internal void Visit(Func<Vector3, Vector3, bool> box, Action<int> visit)
		{
			if (nodes.Count == 0) return;
			Stack<int> stack = new Stack<int>();
			stack.Push(0);
			while (stack.Count > 0)
			{
				Node n = nodes[stack.Pop()];
				if (!box(n.min, n.max)) continue;
				for (int i = n.start; i < n.start + n.count; i++) visit(order[i]);
				if (n.left >= 0) { stack.Push(n.left); stack.Push(n.right); }
			}
		}
	}

	/// <summary>
	/// Only point, normal, distance and collider are kept here; Unity's RaycastHit also carries
	/// transform, rigidbody, triangle data and more.
	/// </summary>
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public abstract class Collider : Behaviour
	{
		static int ids;
		internal readonly int id = ++ids;
		public bool isTrigger;

		internal bool Live { get { return enabled && !destroyed && gameObject.inScene && gameObject.activeInHierarchy; } }

		// Spheres and capsules: the segment at their core and its radius. The three queries below
		// are theirs; boxes and meshes give their own.
		internal virtual bool Core(out Vector3 a, out Vector3 b, out float r) { a = b = Vector3.zero; r = 0; return false; }

		// Distance along the unit direction d to the surface, for a ray that starts outside.
		internal virtual bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			Core(out Vector3 a, out Vector3 b, out float r);
			return SphereCollider.CapsuleRay(o, d, a, b, r, out t, out normal);
		}

		// Distance from p to the shape (negative inside a solid); values past 'within' may be rough.
		internal virtual float Distance(Vector3 p, float within) { Core(out Vector3 a, out Vector3 b, out float r); return SegmentDistance(p, a, b, out _) - r; }

		internal virtual void Bounds(out Vector3 min, out Vector3 max)
		{
			Core(out Vector3 a, out Vector3 b, out float r);
			min = new Vector3(Math.Min(a.x, b.x) - r, Math.Min(a.y, b.y) - r, Math.Min(a.z, b.z) - r);
			max = new Vector3(Math.Max(a.x, b.x) + r, Math.Max(a.y, b.y) + r, Math.Max(a.z, b.z) + r);
		}

		protected static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }

		internal static float SegmentDistance(Vector3 p, Vector3 a, Vector3 b, out Vector3 closest)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			float s = len < 1e-12f ? 0 : Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
			closest = a + ab * s;
			return (p - closest).magnitude;
		}

		public override string ToString() { return "enabled=" + enabled + " isTrigger=" + isTrigger; }
	}

	public class SphereCollider : Collider
	{
		/// <summary>
		/// This stub has no center offset, so the sphere always sits on the transform's position,
		/// unlike Unity's SphereCollider.center.
		/// </summary>
		public float radius = 0.5f;

		internal override bool Core(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = transform.position;
			Vector3 s = transform.lossyScale;
			r = radius * Math.Max(MaxAbs(s.x, s.y), Math.Abs(s.z));
			return true;
		}

		// The first hit of a ray on a capsule (a sphere when a == b), after Inigo Quilez's method.
		internal static bool CapsuleRay(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 normal)
		{
			t = -1;
			normal = Vector3.zero;
			if (SegmentDistance(o, a, b, out _) < r) return false;
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
			float qa = baba - bard * bard, qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - r * r * baba;
			float h = qb * qb - qa * qc;
			if (qa > 1e-9f && h >= 0)
			{
				float body = (-qb - (float)Math.Sqrt(h)) / qa;
				float y = baoa + body * bard;
				if (y > 0 && y < baba) t = body;
			}
			if (t < 0)
				foreach (Vector3 cap in new[] { a, b })
				{
					Vector3 oc = o - cap;
					float cb = Vector3.Dot(d, oc), cc = Vector3.Dot(oc, oc) - r * r, ch = cb * cb - cc;
					if (ch >= 0)
					{
						float capT = -cb - (float)Math.Sqrt(ch);
						if (capT >= 0 && (t < 0 || capT < t)) t = capT;
					}
				}
			if (t < 0) return false;
			Vector3 hit = o + d * t;
			SegmentDistance(hit, a, b, out Vector3 closest);
			normal = (hit - closest).normalized;
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		/// <summary>
		/// This stub has no center or direction fields, so the capsule always runs along the
		/// transform's local up through its position; Unity lets both be set.
		/// </summary>
		public float radius = 0.5f;
		public float height = 2;

		internal override bool Core(out Vector3 a, out Vector3 b, out float r) { return Capsule(transform, radius, height, out a, out b, out r); }

		internal static bool Capsule(Transform t, float radius, float height, out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = t.lossyScale;
			r = radius * MaxAbs(s.x, s.z);
			float half = Math.Max(0, height / 2 * Math.Abs(s.y) - r);
			Vector3 c = t.position, up = t.rotation * Vector3.up;
			a = c + up * half; b = c - up * half;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		/// <summary>
		/// This stub has no center offset, so the box is always centred on the transform's
		/// position, unlike Unity's BoxCollider.center.
		/// </summary>
		public Vector3 size = Vector3.one;

		void Frame(out Vector3 c, out Vector3[] axes, out Vector3 half)
		{
			c = transform.position;
			Quaternion q = transform.rotation;
			axes = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
			Vector3 s = transform.lossyScale;
			half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
		}

		internal override bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			Frame(out Vector3 c, out Vector3[] axes, out Vector3 half);
			float[] h = { half.x, half.y, half.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			float sign = 1;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				float oi = Vector3.Dot(o - c, axes[i]), di = Vector3.Dot(d, axes[i]);
				if (Math.Abs(oi) > h[i]) inside = false;
				if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > h[i]) { t = 0; normal = Vector3.zero; return false; } continue; }
				float t1 = (-h[i] - oi) / di, t2 = (h[i] - oi) / di;
				float s = -1;
				if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
				if (t1 > near) { near = t1; axis = i; sign = s; }
				far = Math.Min(far, t2);
			}
			t = near;
			normal = axes[axis] * sign;
			return !inside && near <= far && near >= 0;
		}

		internal override float Distance(Vector3 p, float within)
		{
			Frame(out Vector3 c, out Vector3[] axes, out Vector3 half);
			Vector3 q = new Vector3(Math.Abs(Vector3.Dot(p - c, axes[0])) - half.x, Math.Abs(Vector3.Dot(p - c, axes[1])) - half.y, Math.Abs(Vector3.Dot(p - c, axes[2])) - half.z);
			Vector3 outside = new Vector3(Math.Max(q.x, 0), Math.Max(q.y, 0), Math.Max(q.z, 0));
			return outside.magnitude + Math.Min(Math.Max(q.x, Math.Max(q.y, q.z)), 0);
		}

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Frame(out Vector3 c, out Vector3[] axes, out Vector3 half);
			Vector3 e = new Vector3(0, 0, 0);
			for (int i = 0; i < 3; i++)
			{
				float h = i == 0 ? half.x : i == 1 ? half.y : half.z;
				e += new Vector3(Math.Abs(axes[i].x), Math.Abs(axes[i].y), Math.Abs(axes[i].z)) * h;
			}
			min = c - e; max = c + e;
		}

		internal IEnumerable<Vector3> Samples()
		{
			Frame(out Vector3 c, out Vector3[] axes, out Vector3 half);
			yield return c;
			for (int i = 0; i < 8; i++)
				yield return c + axes[0] * half.x * ((i & 1) == 0 ? -1 : 1) + axes[1] * half.y * ((i & 2) == 0 ? -1 : 1) + axes[2] * half.z * ((i & 4) == 0 ? -1 : 1);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		/// <summary>
		/// Triangles are hit from either side here, with the normal flipped to face the ray;
		/// Unity's queries skip back faces by default (Physics.queriesHitBackfaces is off).
		/// </summary>
		internal override bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = float.MaxValue;
			normal = Vector3.zero;
			if (sharedMesh == null) return false;
			Vector3 lo = transform.InverseTransformPoint(o), ld = transform.InverseTransformPoint(o + d) - lo;
			Vector3[] v = sharedMesh.verts;
			int[] tri = sharedMesh.tris;
			int best = -1;
			float nearest = float.MaxValue;
			sharedMesh.Tree.Visit((min, max) => Physics.RayHitsBox(lo, ld, min, max, nearest), i =>
			{
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
				Vector3 pv = Vector3.Cross(ld, e2);
				float det = Vector3.Dot(e1, pv);
				if (Math.Abs(det) < 1e-12f) return;
				Vector3 tv = lo - a;
				float u = Vector3.Dot(tv, pv) / det;
				if (u < 0 || u > 1) return;
				Vector3 qv = Vector3.Cross(tv, e1);
				float w = Vector3.Dot(ld, qv) / det;
				if (w < 0 || u + w > 1) return;
				float hit = Vector3.Dot(e2, qv) / det;
				if (hit > 1e-5f && hit < nearest) { nearest = hit; best = i; }
			});
			t = nearest;
			if (best < 0) return false;
			Vector3 wa = transform.TransformPoint(v[tri[best]]);
			normal = Vector3.Cross(transform.TransformPoint(v[tri[best + 1]]) - wa, transform.TransformPoint(v[tri[best + 2]]) - wa).normalized;
			if (Vector3.Dot(normal, d) > 0) normal = -normal;
			return true;
		}

		internal override float Distance(Vector3 p, float within)
		{
			if (sharedMesh == null) return float.MaxValue;
			Vector3 s = transform.lossyScale;
			float margin = within / Math.Max(1e-6f, Math.Min(Math.Abs(s.x), Math.Min(Math.Abs(s.y), Math.Abs(s.z))));
			Vector3 lp = transform.InverseTransformPoint(p);
			Vector3[] v = sharedMesh.verts;
			int[] tri = sharedMesh.tris;
			float best = float.MaxValue;
			Vector3 reach = Vector3.one * margin;
			sharedMesh.Tree.Visit((min, max) => Inside(lp, min - reach, max + reach), i =>
			{
				Vector3 a = v[tri[i]], b = v[tri[i + 1]], c = v[tri[i + 2]];
				Vector3 min = new Vector3(Math.Min(a.x, Math.Min(b.x, c.x)), Math.Min(a.y, Math.Min(b.y, c.y)), Math.Min(a.z, Math.Min(b.z, c.z)));
				Vector3 max = new Vector3(Math.Max(a.x, Math.Max(b.x, c.x)), Math.Max(a.y, Math.Max(b.y, c.y)), Math.Max(a.z, Math.Max(b.z, c.z)));
				if (Inside(lp, min - reach, max + reach))
					best = Math.Min(best, (p - ClosestOnTriangle(p, transform.TransformPoint(a), transform.TransformPoint(b), transform.TransformPoint(c))).magnitude);
			});
			return best;
		}

		static bool Inside(Vector3 p, Vector3 min, Vector3 max)
		{
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}

		// The closest point of a triangle to p (Ericson, Real-Time Collision Detection, 5.1.5).
		static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0 && d2 <= 0) return a;
			Vector3 bp = p - b;
			float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0 && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c;
			float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0 && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
			float denom = 1 / (va + vb + vc);
			return a + ab * (vb * denom) + ac * (vc * denom);
		}

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			min = Vector3.one * float.MaxValue; max = Vector3.one * float.MinValue;
			if (sharedMesh == null) return;
			sharedMesh.LocalBounds(out Vector3 lmin, out Vector3 lmax);
			for (int i = 0; i < 8; i++)
			{
				Vector3 w = transform.TransformPoint(new Vector3((i & 1) == 0 ? lmin.x : lmax.x, (i & 2) == 0 ? lmin.y : lmax.y, (i & 4) == 0 ? lmin.z : lmax.z));
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
		}
	}

	// A capsule that Move carries over the ground: it stops on the first solid surface below.
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		public bool isGrounded { get; private set; }

		internal override bool Core(out Vector3 a, out Vector3 b, out float r) { return CapsuleCollider.Capsule(transform, radius, height, out a, out b, out r); }

		/// <summary>
		/// This stub returns nothing, where Unity returns CollisionFlags. It also moves the full
		/// motion at once with no sweep, so walls and ceilings never stop it; it only snaps up to
		/// ground lying within half the height below the centre.
		/// </summary>
		public void Move(Vector3 motion)
		{
			if (!enabled) return;
			transform.position = transform.position + motion;
			Vector3 c = transform.position;
			float half = height / 2 * Math.Abs(transform.lossyScale.y);
			isGrounded = false;
			if (Physics.Cast(c, -Vector3.up, float.MaxValue, Physics.DefaultRaycastLayers, false, out RaycastHit hit) && hit.point.y >= c.y - half - 1e-3f)
			{
				transform.position = transform.position + Vector3.up * (hit.point.y - (c.y - half));
				isGrounded = true;
			}
		}

		public override string ToString() { return base.ToString() + " isGrounded=" + isGrounded; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float drag;
		public float angularDrag = 0.05f;
		/// <summary>
		/// These are internal fields here, while Unity exposes velocity and angularVelocity as
		/// public properties.
		/// </summary>
		internal Vector3 velocity, angularVelocity;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>
		/// This stub has no mass or ForceMode. It acts like Unity's default ForceMode.Force on a
		/// body of mass 1.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.fixedDeltaTime; }
		/// <summary>
		/// This stub sets the position at once, where Unity applies MovePosition during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }

		/// <summary>
		/// Bodies only fall and drift here. Nothing stops them at colliders, whereas Unity resolves
		/// collisions between bodies and colliders.
		/// </summary>
		internal void Step(float dt)
		{
			if (isKinematic) return;
			velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			transform.position = transform.position + velocity * dt;
			float degrees = angularVelocity.magnitude * dt * 180 / Mathf.PI;
			if (degrees > 0) transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity) * transform.rotation;
		}

		public override string ToString() { return "isKinematic=" + isKinematic + " velocity=" + velocity + " drag=" + drag + " angularDrag=" + angularDrag; }
	}

	// Walks straight to its destination, following the ground below.
	public class NavMeshAgent : Behaviour
	{
		/// <summary>
		/// This is an internal field here, while Unity's NavMeshAgent.speed is a public property.
		/// </summary>
		internal float speed = 3.5f;
		Vector3 destination;
		bool hasDestination;

		/// <summary>
		/// This stub always returns true and, in Tick, goes in a straight line with no path
		/// finding. Unity's SetDestination can return false when the destination cannot be
		/// requested.
		/// </summary>
		public bool SetDestination(Vector3 target) { destination = target; hasDestination = true; return true; }

		internal void Tick()
		{
			if (!enabled || !hasDestination) return;
			Vector3 flat = destination - transform.position;
			flat.y = 0;
			float step = Math.Min(speed * Time.deltaTime, flat.magnitude);
			if (step < 1e-5f) return;
			Vector3 p = transform.position + flat.normalized * step;
			if (Physics.Cast(p + Vector3.up * 2, -Vector3.up, float.MaxValue, Physics.DefaultRaycastLayers, false, out RaycastHit hit)) p.y = hit.point.y;
			transform.position = p;
			transform.rotation = Quaternion.LookRotation(flat, Vector3.up);
		}

		public override string ToString() { return base.ToString() + " destination=" + destination; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		/// <summary>
		/// This stub's gravity is read-only and always (0, -9.81, 0), which is Unity's default;
		/// Unity lets Physics.gravity be set.
		/// </summary>
		public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, maxDistance, layerMask, true, out hitInfo);
		}

		// The nearest hit among live colliders in the mask; a ray that starts inside one does not hit it.
		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool triggers, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			float best = maxDistance;
			foreach (Collider c in Host.colliders)
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers)) continue;
				c.Bounds(out Vector3 min, out Vector3 max);
				if (!RayHitsBox(origin, d, min, max, best)) continue;
				if (c.Ray(origin, d, out float t, out Vector3 n) && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		internal static bool RayHitsBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float maxDistance)
		{
			float near = 0, far = maxDistance;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-12f) { if (os[i] < mins[i] - 1e-4f || os[i] > maxs[i] + 1e-4f) return false; continue; }
				float t1 = (mins[i] - 1e-4f - os[i]) / ds[i], t2 = (maxs[i] + 1e-4f - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far;
		}

		/// <summary>
		/// This stub takes no layer mask or trigger option, always uses DefaultRaycastLayers and
		/// counts trigger colliders as well; in Unity the layer mask is an optional parameter with
		/// that default.
		/// </summary>
		public static bool CheckSphere(Vector3 position, float radius)
		{
			foreach (Collider c in Host.colliders)
				if (c.Live && (DefaultRaycastLayers & (1 << c.gameObject.layer)) != 0 && c.Distance(position, radius) < radius) return true;
			return false;
		}

		/// <summary>
		/// Like CheckSphere, this stub takes no layer mask and always uses DefaultRaycastLayers.
		/// </summary>
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius)
		{
			foreach (Collider c in Host.colliders)
				if (c.Live && (DefaultRaycastLayers & (1 << c.gameObject.layer)) != 0 && SegmentTouches(c, start, end, radius)) return true;
			return false;
		}

		// Samples the segment closely enough that a shape within the radius is found.
		static bool SegmentTouches(Collider c, Vector3 a, Vector3 b, float r)
		{
			int n = Math.Min(64, 1 + (int)((b - a).magnitude / Math.Max(r * 0.5f, 1e-3f)));
			for (int i = 0; i <= n; i++)
				if (c.Distance(Vector3.Lerp(a, b, (float)i / n), r) < r) return true;
			return false;
		}

		static bool Overlap(Collider x, Collider y)
		{
			x.Bounds(out Vector3 xmin, out Vector3 xmax);
			y.Bounds(out Vector3 ymin, out Vector3 ymax);
			if (xmin.x > ymax.x || ymin.x > xmax.x || xmin.y > ymax.y || ymin.y > xmax.y || xmin.z > ymax.z || ymin.z > xmax.z) return false;
			if (x.Core(out Vector3 a, out Vector3 b, out float r)) return SegmentTouches(y, a, b, r);
			if (y.Core(out a, out b, out r)) return SegmentTouches(x, a, b, r);
			foreach (Vector3 p in (x as BoxCollider)?.Samples() ?? new Vector3[0]) if (y.Distance(p, 0) <= 0) return true;
			foreach (Vector3 p in (y as BoxCollider)?.Samples() ?? new Vector3[0]) if (x.Distance(p, 0) <= 0) return true;
			return false;
		}

		internal static void Reset() { touching.Clear(); }

		// One fixed step: rigidbodies move, then trigger messages follow the overlaps.
		internal static void Step(List<Rigidbody> bodies)
		{
			foreach (Rigidbody body in bodies) body.Step(Time.fixedDeltaTime);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<Collider> live = Host.colliders.FindAll(c => c.Live);
			foreach (Collider trigger in live)
			{
				if (!trigger.isTrigger) continue;
				foreach (Collider other in live)
				{
					// This stub needs no Rigidbody on either object for trigger messages to be
					// sent. Unity sends them only when at least one of the two colliders has a
					// Rigidbody attached.
					if (other == trigger || other.gameObject == trigger.gameObject || (other.isTrigger && other.id < trigger.id)) continue;
					if (!Listens(trigger.gameObject) && !Listens(other.gameObject)) continue;
					if (Overlap(trigger, other)) now.Add((trigger, other));
				}
			}
			foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in touching)
				if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live) Send(pair, "OnTriggerExit");
			touching = now;
		}

		static readonly string[] messages = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };

		static readonly Dictionary<Type, bool> listeners = new Dictionary<Type, bool>();

		static bool Listens(GameObject g)
		{
			foreach (Component c in g.components)
			{
				if (!(c is MonoBehaviour)) continue;
				if (!listeners.TryGetValue(c.GetType(), out bool listens))
					listeners[c.GetType()] = listens = Array.Exists(messages, m => Host.FindMethod(c.GetType(), m) != null);
				if (listens) return true;
			}
			return false;
		}

		static void Send((Collider, Collider) pair, string message)
		{
			foreach (Component c in pair.Item1.gameObject.components.ToArray())
				if (c is MonoBehaviour mb) Host.Call(mb, message, pair.Item2);
			foreach (Component c in pair.Item2.gameObject.components.ToArray())
				if (c is MonoBehaviour mb) Host.Call(mb, message, pair.Item1);
		}
	}
}
