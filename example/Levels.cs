// The game's two levels, built as the Unity scenes would hold them: every object that the scripts
// look up, with the fields that the Inspector would set. Art is blank: grids, boxes, blank clips.
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the game's two levels in code and registers them with Host: Register stores the server
/// base, then passes Game as level 0 and Walker as level 1. Each level builder first makes its
/// templates (forests, corpse, footsteps, worm and idle prefabs) and hands them to Host.Prefab. It
/// then clears the name table, builds the scene objects and wires the script fields between them.
/// Every object is created through Make, which records the first object of each name so scripts can
/// find it through Named. Shared helpers build meshes, colliders, particle systems and renderers,
/// and the terrain mesh is kept in a static field across loads. Register must run before a level is
/// built, because the HSController URLs are read from server.
/// </summary>
public static class Levels
{
	// The base of the server's six paths, for instance "http://127.0.0.1:8080/herbarium/".
	static string server;
	// The terrain mesh is made once, so the displacement of the first load outlives the reload.
	static Mesh terrainMesh;
	// The objects the current level was built with, by name (the first of a name).
	static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

	/// <summary>
	/// Returns the object registered under the name, or null when nothing was registered under it
	/// or that object has since been destroyed. Unity's overloaded comparison makes a destroyed
	/// object compare equal to null, and the second check relies on that.
	/// </summary>
	public static GameObject Named(string name) { return named.TryGetValue(name, out GameObject g) && g != null ? g : null; }

	public static void Register(string serverUrl)
	{
		// The base must be set before either level is built, because Controller concatenates it
		// into every HSController URL. A base without a trailing slash would run straight into the
		// file names.
		server = serverUrl;
		// Host is given the builder methods themselves, Game under index 0 and Walker under index
		// 1, not objects they have built.
		Host.Level(0, Game);
		Host.Level(1, Walker);
	}

	// ---- helpers ----

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		// Only the first object of a given name enters the table. A later duplicate, such as a
		// second "nextBranchSpawnPoint", is still created but cannot be reached through Named.
		GameObject g = new GameObject(name);
		if (!named.ContainsKey(name)) named[name] = g;
		// The parent is attached before the position is set, so x, y and z are taken relative to
		// the parent; with no parent they are world coordinates.
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static Material Mat(string name) { return new Material(name); }
	static AudioClip Clip(string name, float length) { return new AudioClip(name, length); }
	/// <summary>
	/// A two-key curve from value 0 at time 0 to value 1 at time 1. Each call returns a new curve,
	/// so no two scripts share one.
	/// </summary>
	static AnimationCurve Rise() { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)); }

	static MeshRenderer Renderer(GameObject g, Material m)
	{
		// Each call builds its own one-unit square through Quad, so the renderers made here never
		// share a mesh.
		g.AddComponent<MeshFilter>().sharedMesh = Quad(1);
		MeshRenderer r = g.AddComponent<MeshRenderer>();
		r.sharedMaterial = m;
		return r;
	}

	// Effects that scripts start wait stopped; ambient ones play from the start.
	static ParticleSystem Particles(GameObject g, bool emitting = true, bool playOnAwake = false)
	{
		ParticleSystem p = g.AddComponent<ParticleSystem>();
		p.playOnAwake = playOnAwake;
		p.enableEmission = emitting;
		// The particle renderer gets its own material named after the object, for example "pollen
		// particles".
		g.AddComponent<ParticleSystemRenderer>().sharedMaterial = Mat(g.name + " particles");
		return p;
	}

	static BoxCollider Box(GameObject g, float x, float y, float z, string tag = null, bool trigger = false)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = new Vector3(x, y, z);
		b.isTrigger = trigger;
		// A null tag leaves the object's current tag as it is rather than clearing it.
		if (tag != null) g.tag = tag;
		return b;
	}

	static SphereCollider Sphere(GameObject g, float radius, bool enabled = true)
	{
		SphereCollider s = g.AddComponent<SphereCollider>();
		s.radius = radius;
		s.enabled = enabled;
		return s;
	}

	// A flat square in the local x-y plane, facing local z.
	static Mesh Quad(float size) { return Grid(size, 1); }

	static Mesh Grid(float size, int cells)
	{
		List<Vector3> v = new List<Vector3>();
		List<int> t = new List<int>();
		// Cells are size/cells wide and the grid is centred on the origin. For Grid(240, 40), step
		// is 6 and start is -120, so vertices run from -120 to 120.
		float step = size / cells, start = -size / 2;
		// Vertices go row by row, cells + 1 per row, giving (cells + 1)² in total: 1681 for the
		// terrain and 4 for a quad.
		for (int j = 0; j <= cells; j++)
			for (int i = 0; i <= cells; i++)
				v.Add(new Vector3(start + i * step, start + j * step, 0));
		for (int j = 0; j < cells; j++)
			for (int i = 0; i < cells; i++)
			{
				// a is the lower-left corner of cell (i, j). a + 1 lies to its right, a + cells +
				// 1 above it and a + cells + 2 diagonally across, so each cell gives two triangles
				// sharing one diagonal. For cells = 1 and i = j = 0 the indices are 0, 2, 1 and 1,
				// 2, 3.
				int a = j * (cells + 1) + i;
				t.AddRange(new[] { a, a + cells + 1, a + 1, a + 1, a + cells + 1, a + cells + 2 });
			}
		// Only positions and triangles are set; the terrain's 40 by 40 cells give 3200 triangles.
		return new Mesh { vertices = v.ToArray(), triangles = t.ToArray() };
	}

	// A flat mesh collider lying on the ground (its local z turned up).
	static GameObject Floor(string name, Transform parent, float x, float y, float z, float size)
	{
		GameObject g = Make(name, parent, x, y, z);
		// Rotating -90 degrees about x maps local z onto world up, which lays the grid's x-y plane
		// on the ground. This sets the world rotation, so a parent's rotation does not carry over.
		g.transform.rotation = Quaternion.Euler(-90, 0, 0);
		Mesh m = Quad(size);
		// One mesh feeds both the filter and the collider. No renderer is added, so a floor
		// collides but draws nothing.
		g.AddComponent<MeshFilter>().sharedMesh = m;
		g.AddComponent<MeshCollider>().sharedMesh = m;
		return g;
	}

	static HSController Controller(GameObject g)
	{
		HSController hs = g.AddComponent<HSController>();
		// All six URLs are the server base plus a file name. The three add URLs end in "?" and the
		// three display URLs do not.
		hs.addScoreURL = server + "addforest.php5?";
		hs.highscoreURL = server + "display.php5";
		hs.addScoreURL_trails = server + "addtrail.php5?";
		hs.highscoreURL_trails = server + "displayTrails.php5";
		hs.addScoreURL_bodies = server + "addcorpse.php5?";
		hs.highscoreURL_bodies = server + "displaycorpses.php5";
		return hs;
	}

	// ---- prefabs ----

	// A template with a mesh and named spawn points, as the tree parts are.
	static GameObject Part(string name, Transform parent, Material m, params string[] points)
	{
		GameObject g = Make(name, parent);
		Renderer(Make(name + " mesh", g.transform), m);
		// Every spawn point starts at local (0, 1.5, 0), and callers move the ones that need
		// another place. Because the same point names recur across parts, Named finds only the
		// first one made.
		foreach (string p in points) Make(p, g.transform, 0, 1.5f, 0);
		return g;
	}

	static GameObject RootSpawner(Transform[] roots, Transform end)
	{
		GameObject g = Make("root spawner");
		// The spawner carries two scripts: createTree with instant growth, and a createRoot whose
		// addRootSpawner points back at the spawner's own transform.
		g.AddComponent<createTree>().instantGrowth = true;
		createRoot cr = g.AddComponent<createRoot>();
		cr.treeRoot = roots;
		cr.treeRootEnd = end;
		cr.growCurve = Rise();
		cr.addRootSpawner = g.transform;
		Host.Prefab(g);
		return g;
	}

	static createRoot Roots(GameObject tree, Material bark)
	{
		// Root parts get no parent, unlike the branch and canopy templates, which are children of
		// the tree.
		GameObject rootA = Part("root", null, bark, "nextRootSpawnPoint", "additionalSpawnPoint");
		// nextRootSpawnPoint moves one unit along local z, while additionalSpawnPoint keeps the
		// default height of 1.5.
		rootA.transform.Find("nextRootSpawnPoint").localPosition = new Vector3(0, 0, 1);
		GameObject rootEnd = Part("root end", null, bark);
		Host.Prefab(rootA);
		Host.Prefab(rootEnd);
		// The tree's createRoot and the spawner's createRoot share this one array, so both refer
		// to the same root template and the same root end.
		Transform[] roots = { rootA.transform };
		createRoot cr = tree.AddComponent<createRoot>();
		cr.treeRoot = roots;
		cr.treeRootEnd = rootEnd.transform;
		// Each call builds its own root template, root end and spawner, and all three go to
		// Host.Prefab. Tree calls this once for every tree it builds.
		cr.addRootSpawner = RootSpawner(roots, rootEnd.transform).transform;
		cr.growCurve = Rise();
		return cr;
	}

	// A tree with its branch and canopy templates as children: createTree clones and then destroys them.
	static GameObject Tree(string name, Transform parent, bool instant, Material bark, Material leaves)
	{
		GameObject tree = Make(name, parent);
		createTree ct = tree.AddComponent<createTree>();
		ct.instantGrowth = instant;
		ct.growCurve = Rise();
		ct.treeBaseBranch = Part("base branch", tree.transform, bark, "rootSpawnPoint", "nextBranchSpawnPoint").transform;
		// The base branch's root point drops to 0.2, while its next-branch point stays at 1.5.
		ct.treeBaseBranch.Find("rootSpawnPoint").localPosition = new Vector3(0, 0.2f, 0);
		ct.treeBranch = new[] { Part("branch A", tree.transform, bark, "nextBranchSpawnPoint").transform, Part("branch B", tree.transform, bark, "nextBranchSpawnPoint").transform };
		ct.canopy = new[] { Part("canopy A", tree.transform, leaves).transform, Part("canopy B", tree.transform, leaves).transform };
		// Only the two full canopies get wiggleCanopy; the mini canopy does not.
		ct.canopy[0].gameObject.AddComponent<wiggleCanopy>();
		ct.canopy[1].gameObject.AddComponent<wiggleCanopy>();
		ct.miniCanopy = new[] { Part("mini canopy", tree.transform, leaves).transform };
		// The tree ends up carrying both createTree and createRoot.
		Roots(tree, bark);
		return tree;
	}

	// A forest: the growing one uploads its position; the instant one comes from the server.
	static GameObject Forest(bool growing, Material batched)
	{
		// The inner child is "growForest 1" or "instantForest 1", under a root named without the
		// suffix.
		string inner = growing ? "growForest 1" : "instantForest 1";
		GameObject root = Make(growing ? "growForest" : "instantForest");
		root.AddComponent<forestGrowth>();
		if (growing) root.AddComponent<uploadForest>();
		GameObject forest = Make(inner, root.transform);
		Material bark = Mat("bark");
		Renderer(Make("baseFlowers", forest.transform), Mat("flowers"));
		GameObject speed = Floor("speedModifier", forest.transform, 0, 0.05f, 0, 12);
		// The speed area is a 12-unit floor raised 0.05 above the forest origin, with its collider
		// switched off. The only script it gets is terrainSpeedAffect.
		speed.GetComponent<MeshCollider>().enabled = false;
		speed.AddComponent<terrainSpeedAffect>();

		generateForest gf = forest.AddComponent<generateForest>();
		// An instant forest gets instant growth both here and in its tree template; a growing
		// forest gets it in neither.
		gf.instantGrowth = !growing;
		// The templates wait well below the forest, out of the way of its rays.
		gf.tree = Tree("tree", forest.transform, !growing, bark, batched).transform;
		gf.tree.localPosition = Vector3.up * -50;

		// Like the tree, the tall thing and the stick, bush and floating templates sit 50 units
		// below the forest.
		GameObject tall = Make("tall thing", forest.transform, 0, -50, 0);
		tall.AddComponent<growSticks>();
		GameObject tallA = Part("tall A", tall.transform, bark);
		CapsuleCollider capsule = tallA.AddComponent<CapsuleCollider>();
		capsule.radius = 0.3f;
		capsule.height = 3;
		// Layer 18 is shared by the tall thing, stick, floating and helmet piece colliders here,
		// and by the lush pack and marked ground in the game level.
		tallA.layer = 18;
		Part("tall B", tall.transform, bark);
		gf.tallThing = tall.transform;

		GameObject stick = Make("stick", forest.transform, 0, -50, 0);
		stick.AddComponent<growSticks>();
		GameObject stickA = Part("stick A", stick.transform, bark);
		Sphere(stickA, 0.3f).gameObject.layer = 18;
		Part("stick B", stick.transform, bark);
		gf.stick = stick.transform;

		GameObject bush = Make("bush", forest.transform, 0, -50, 0);
		GameObject bushes = Make("bushes", bush.transform);
		// keepOnlyOneChild starts inactive; bush A and bush B below are its children.
		bushes.AddComponent<keepOnlyOneChild>().active = false;
		foreach (string variant in new[] { "bush A", "bush B" })
		{
			GameObject b = Make(variant, bushes.transform);
			b.AddComponent<growChildrenOverTime>().gcurve = Rise();
			Renderer(Make("leaf 1", b.transform), batched);
			// The second leaf of each bush variant sits 0.3 to the side and carries destroyRandom.
			Renderer(Make("leaf 2", b.transform, 0.3f), batched).gameObject.AddComponent<destroyRandom>();
		}
		gf.bush = bush.transform;

		GameObject floating = Make("floating", forest.transform, 0, -50, 0);
		floating.AddComponent<createFloating>();
		floating.AddComponent<translateOnStart>();
		floating.AddComponent<randomRotateOnStart>();
		Sphere(floating, 0.4f).gameObject.layer = 18;
		GameObject bulb = Make("bulb", floating.transform);
		bulb.AddComponent<bulbRound>();
		Renderer(Make("bulb mesh", bulb.transform), Mat("bulb"));
		gf.floating = floating.transform;

		GameObject pollen = Make("pollen", forest.transform, 0, 1, 0);
		// Pollen sits one unit above the forest and emits and plays from the start;
		// growParticleEmitter gets a timeGrow of 3.
		Particles(pollen, true, true);
		pollen.AddComponent<growParticleEmitter>().timeGrow = 3;

		GameObject batch = Make("batch", forest.transform);
		// The batch object starts with an empty filter and an empty renderer; batchOneForest
		// receives the shared batched material.
		batch.AddComponent<MeshFilter>();
		batch.AddComponent<MeshRenderer>();
		batch.AddComponent<batchOneForest>().batchedMat = batched;

		if (growing)
		{
			GameObject helmet = Make("helmet piece", forest.transform, 0, 1, 0);
			helmet.AddComponent<forestHelmet>();
			// Only the growing forest has a helmet piece, and its sphere collider starts disabled.
			Sphere(helmet, 0.3f, false).gameObject.layer = 18;
		}
		// The root goes to Host.Prefab only after every child is in place.
		Host.Prefab(root);
		return root;
	}

	static GameObject Prefab(string name, System.Action<GameObject> fill)
	{
		GameObject g = Make(name);
		// The fill callback adds the contents before the object is handed to Host.Prefab.
		fill(g);
		Host.Prefab(g);
		return g;
	}

	// ---- level 0: the game ----

	static void Game()
	{
		// Each call ties a function name to a time in a named clip. In wakeUpNow, unFreeze comes
		// 1.5 after wakeUp; in accepted, growBulge comes 0.5 after releaseHelmet.
		Host.AnimationEvent("wakeUpNow", 1.0f, "wakeUp");
		Host.AnimationEvent("wakeUpNow", 2.5f, "unFreeze");
		Host.AnimationEvent("accepted", 1.0f, "releaseHelmet");
		Host.AnimationEvent("accepted", 1.5f, "growBulge");
		Host.AnimationEvent("speed", 0.5f, "playFootstep");

		Material batched = Mat("batched leaves");
		// The instant forest is built first. Both forests share one batched material, which the
		// batcher further down also gets.
		GameObject instantForest = Forest(false, batched), growForest = Forest(true, batched);
		GameObject corpse = Prefab("corpse", g => { g.AddComponent<deadBodAlign>(); Renderer(g, Mat("body")); });
		GameObject footsteps = Prefab("footsteps", g => { Particles(g, true, true); g.AddComponent<generateFootsteps>(); });
		GameObject endWormPrefab = Prefab("endWorm", g =>
		{
			g.AddComponent<endWorm>();
			Make("trail", g.transform).AddComponent<TrailRenderer>().sharedMaterial = Mat("worm trail");
		});
		// What appears where the player idles on marked ground: flowers, a worm and a moth.
		GameObject chillPrefab = Prefab("chill elements", g =>
		{
			GameObject flowers = Make("chill flowers", g.transform);
			flowers.AddComponent<growChildrenOverTime>().gcurve = Rise();
			Renderer(Make("flower 1", flowers.transform, 0.5f), Mat("chill flower"));
			Renderer(Make("flower 2", flowers.transform, -0.5f), Mat("chill flower"));
			GameObject forestWorm = Make("forest worm", g.transform, 2, 0.5f, 0);
			forestWorm.AddComponent<forestWormBehaviour>();
			Renderer(Make("forest worm body", forestWorm.transform), Mat("forest worm"));
			Make("moth", g.transform, 0, 1, 0).AddComponent<mothMovement>();
		});
		// Clearing here drops every template built above from the table. From this point Named
		// finds only the scene objects made below, even where a template used the same name.
		named.Clear();

		// The terrain: a grid whose local z turns up, displaced once by displaceVertices.
		GameObject terrain = Make("terrain");
		terrain.tag = "terrain";
		terrain.transform.rotation = Quaternion.Euler(-90, 0, 0);
		// Grid(240, 40) spans 240 units in 6-unit cells, so the terrain covers -120 to 120 in
		// world x and z.
		if (terrainMesh == null) terrainMesh = Grid(240, 40);
		terrain.AddComponent<MeshFilter>().sharedMesh = terrainMesh;
		terrain.AddComponent<MeshCollider>().sharedMesh = terrainMesh;
		terrain.AddComponent<MeshRenderer>().sharedMaterial = Mat("sand");
		terrain.AddComponent<displaceVertices>();

		// At x 150 this box lies 30 units past the terrain's edge at 120.
		GameObject lushPack = Make("lushPack", null, 150, 0, 0);
		Box(lushPack, 4, 1, 4);
		lushPack.layer = 18;

		// The camera rig: the anchor follows the player; the main camera is its first child.
		GameObject anchor = Make("camera anchor");
		// The main camera sits one unit up and five behind the anchor.
		GameObject mainCam = Make("Main Camera", anchor.transform, 0, 1, -5);
		mainCam.tag = "MainCamera";
		mainCam.AddComponent<Camera>();
		mainCam.AddComponent<AudioListener>();
		musicManager music = mainCam.AddComponent<musicManager>();
		music.desertIntro = Clip("desert intro", 8);
		music.desertLoop = Clip("desert loop", 20);
		music.forestIntro1 = Clip("forest intro 1", 10);
		music.forestLoop1 = Clip("forest loop 1", 30);
		music.forestLoop1Drums = Clip("forest drums 1", 30);
		music.forestIntro2 = Clip("forest intro 2", 10);
		music.forestLoop2 = Clip("forest loop 2", 30);
		music.forestLoop2Drums = Clip("forest drums 2", 30);
		music.wind = Clip("wind", 10);
		music.explosion = Clip("explosion", 3);
		music.flowerAppear = new[] { Clip("flower appear 1", 4), Clip("flower appear 2", 4) };
		music.loadingLoop = Clip("loading loop", 10);
		music.loadingAlarmClip = Clip("loading alarm", 2);
		music.loadingComputer = Clip("loading computer", 5);
		music.endLoadSFX = Clip("end of loading", 2);
		mainCam.AddComponent<CameraMotionBlur>();
		mainCam.AddComponent<TiltShift>();
		mainCam.AddComponent<Bloom>();
		mainCam.AddComponent<ColorCorrectionCurves>();
		changePerception perception = mainCam.AddComponent<changePerception>();
		mainCam.AddComponent<activateCameraFilters>();
		mainCam.AddComponent<bloomWithCamUp>();
		mainCam.AddComponent<zoomOnChara>();
		mainCam.AddComponent<EnableCameraDepthInForward>();
		mainCam.AddComponent<camFX>().mat = Mat("camera effect");
		Make("look target", mainCam.transform, 0, 0, 10);
		GameObject walkingSound = Make("forest steps", mainCam.transform);
		AudioSource walkingSource = walkingSound.AddComponent<AudioSource>();
		walkingSource.clip = Clip("walking through forest", 6);
		walkingSource.loop = true;
		// The forest footstep loop starts silent, and musicManager is the only script given this
		// source.
		walkingSource.volume = 0;
		music.walkingTruSrc = walkingSource;

		// The air gauge, placed at the camera's left edge.
		GameObject gauge = Make("air gauge", mainCam.transform, 0, 0, 2);
		gauge.AddComponent<replaceInterface>();
		air airScript = gauge.AddComponent<air>();
		airScript.percentTxt = Make("percent", gauge.transform).AddComponent<TextMesh>();
		airScript.fill = Renderer(Make("fill", gauge.transform), Mat("air fill"));
		airScript.indicConso = Renderer(Make("indicConso", gauge.transform), Mat("air use"));
		Renderer(Make("triangle", gauge.transform), Mat("triangle")).gameObject.AddComponent<triangleBlink>();

		// The spawn point, moved by computeSpawnPosition with the player and the course around it.
		// Local y -3 is the ground there.
		GameObject spawn = Make("spawnPosition", null, 0, 3, 0);
		spawn.AddComponent<computeSpawnPosition>();
		// Spawn is at y 3 and the player at local -2, one unit above the ground at local -3. That
		// matches the character's feet, which sit one unit below its pivot. The controller starts
		// disabled.
		GameObject player = Make("VanillaPlayer", spawn.transform, 0, -2, 0);
		CharacterController controller = player.AddComponent<CharacterController>();
		controller.radius = 0.3f;
		controller.enabled = false;
		FirstPersonDrifter drifter = player.AddComponent<FirstPersonDrifter>();
		player.AddComponent<collisionDetector>();

		GameObject pathfinder = Make("character_pathfinder", spawn.transform, 0, -2, 0);
		// The pathfinder, not the player, carries the Player tag. It starts at the player's place
		// and is given the player as its stickTo target.
		pathfinder.tag = "Player";
		pathfinder.AddComponent<stickTo>().target = player.transform;
		pathfinder.AddComponent<rotateTowards>();
		pathfinder.AddComponent<alignWithTerrain>();
		trackPlayerPos_centralized tracker = pathfinder.AddComponent<trackPlayerPos_centralized>();
		tracker.targetmat = Mat("grass");
		tracker.targetmat2 = Mat("flowers near player");
		tracker.chillprefab = chillPrefab.transform;

		// The camera's place behind the player, which it eases to at wake-up and at the end, and
		// the point ahead that the head looks at once awake, move with the player.
		Make("endCamPosition", pathfinder.transform).transform.localRotation = Quaternion.Euler(35, 0, 0);
		Make("HEADLOOKAT_TARGET", pathfinder.transform, 0, 0.7f, 8);
		// lookAtIntro hangs off the spawn point, not the pathfinder, so it does not move with the
		// player. At local y -1.3 it is at head height (pathfinder -2 plus head 0.7), 10 units
		// ahead.
		Make("lookAtIntro", spawn.transform, 0, -1.3f, 10);

		// The character at the pathfinder's pivot, the middle of the body; its feet are 1 below.
		GameObject character = Make("character", pathfinder.transform);
		animControl anim = character.AddComponent<animControl>();
		character.AddComponent<Animator>();
		character.AddComponent<AudioSource>();
		IKControl ik = character.AddComponent<IKControl>();
		ik.ikActive = true;
		anim.forestPrefab = growForest.transform;
		anim.endWormPrefab = endWormPrefab.transform;
		anim.footSteps = new[] { Clip("footstep 1", 0.3f), Clip("footstep 2", 0.3f) };
		anim.standUp = Clip("stand up", 1);
		anim.sitDown = Clip("sit down", 1);
		anim.removeHelmet = Clip("remove helmet", 1.5f);
		anim.helmetAlarm = Clip("helmet alarm", 1);

		GameObject footprints = Make("footprints", character.transform, 0, -1, 0);
		// Footprints sit at the feet; they play from the start but do not emit at first.
		Particles(footprints, false, true);
		footprints.AddComponent<recordFootstepsPositions>();
		GameObject head = Make("head", character.transform, 0, 0.7f, 0);
		head.AddComponent<headLookAt>();
		Make("HEADLOOKAT_ref", character.transform, 0, 0.7f, 0);
		GameObject bust = Make("bust", character.transform, 0, 0.2f, 0);
		bust.AddComponent<dynamicBustTorque>().rootPlayer = pathfinder.transform;
		handDetector[] hands = new handDetector[3];
		string[] handNames = { "hand_R", "hand_L", "head bump" };
		Vector3[] handPlaces = { new Vector3(0.5f, 0, 0.1f), new Vector3(-0.5f, 0, 0.1f), new Vector3(0, 0.9f, 0.5f) };
		// Index 0 is the right hand, 1 the left hand and 2 the head bump, and the assignments
		// below rely on this order.
		for (int i = 0; i < 3; i++)
		{
			GameObject h = Make(handNames[i], character.transform, handPlaces[i].x, handPlaces[i].y, handPlaces[i].z);
			// Layer 2 is Unity's Ignore Raycast layer, so default raycasts skip these trigger
			// spheres of radius 0.15.
			h.layer = 2;
			Sphere(h, 0.15f).isTrigger = true;
			hands[i] = h.AddComponent<handDetector>();
		}
		anim.squeezeDetectors = new[] { hands[0], hands[1] };
		anim.headBumpDetector = hands[2];
		ik.rightHandObj = hands[0];
		ik.leftHandObj = hands[1];
		ik.lookObj = head.transform;
		GameObject footL = Make("foot target L", character.transform, -0.15f, -1, 0);
		footL.AddComponent<footTargetReplace>();
		GameObject footR = Make("foot target R", character.transform, 0.15f, -1, 0);
		footR.AddComponent<footTargetReplace>();
		ik.leftFootObj = footL.transform;
		ik.rightFootObj = footR.transform;

		GameObject body = Make("body", character.transform);
		body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Mat("skin");
		randomBodyShape shape = body.AddComponent<randomBodyShape>();
		shape.repartition = Rise();
		shape.skinTextures = new[] { new Texture2D(4, 4), new Texture2D(8, 8) };
		anim.growingParasites = new growParasite[2];
		// Parasite i sits 0.2·i to the right and its bulge 0.2·i to the left. Parasite 1 and bulge
		// 1 are both at x 0; parasite 2 is at 0.2 and bulge 2 at -0.2.
		for (int i = 0; i < 2; i++)
		{
			GameObject parasite = Make("parasite " + (i + 1), character.transform, 0.2f * i, 0.3f, 0);
			Renderer(parasite, Mat("parasite"));
			growParasite grow = parasite.AddComponent<growParasite>();
			grow.curv = Rise();
			anim.growingParasites[i] = grow;
			GameObject bulge = Make("bulge " + (i + 1), character.transform, -0.2f * i, 0.4f, 0);
			bulge.tag = "parasiteBulge";
			bulge.AddComponent<Animator>();
		}
		GameObject parasiteParticle = Make("parasite particles", character.transform, 0, 0.5f, 0);
		parasiteParticle.tag = "parasiteParticle";
		Particles(parasiteParticle, false, true);
		GameObject helmetGO = Make("helmetGO", character.transform, 0, 0.7f, 0);
		// The helmet's sphere collider starts disabled and its body is kinematic.
		Sphere(helmetGO, 0.3f, false);
		helmetGO.AddComponent<Rigidbody>().isKinematic = true;
		helmetGO.AddComponent<helmetSlowDown>();
		Renderer(Make("helmet glass", helmetGO.transform), Mat("glass"));
		Make("HELMETCARRIER", character.transform, 0.3f, 0.2f, 0);
		GameObject blow = Make("blow particles", character.transform, 0, 0.6f, 0);
		// The two blow effects and KBOOM are set to emit but wait stopped.
		Particles(Make("blow 1", blow.transform));
		Particles(Make("blow 2", blow.transform));
		anim.blowParticleParent = blow.transform;
		GameObject kboom = Make("KBOOM", character.transform);
		Particles(kboom);
		GameObject worm = Make("worm", character.transform, 0, 0.5f, 0);
		worm.AddComponent<wormBehaviour>();
		Make("worm trail", worm.transform).AddComponent<TrailRenderer>().sharedMaterial = Mat("worm");
		for (int i = 0; i < 3; i++)
		{
			// Under KBOOM, which stays where the player stood when the character sinks.
			GameObject grass = Make("grass burst " + (i + 1), kboom.transform, 0, -1, 0);
			// The three grass bursts start with their renderers off.
			Renderer(grass, Mat("grass burst")).enabled = false;
			grass.AddComponent<hideGrassRound>();
		}

		// The course ahead of the spawn point (+z): a narrow passage, a bridge, marked ground with
		// the idle world around it, and a big obstacle. Behind it (-z): a lie-down spot and forest
		// ground. Far ahead: decor hidden with distance.
		Box(Make("wall left", spawn.transform, -0.9f, -1.5f, 5), 1, 4, 4);
		Box(Make("wall right", spawn.transform, 0.9f, -1.5f, 5), 1, 4, 4);
		GameObject entry = Make("bridge entry", spawn.transform, 0, -1.5f, 11);
		// The entry at z 11 and the exit at z 15 are four units apart. Both are 3-unit-wide
		// triggers on the Ignore Raycast layer.
		Box(entry, 3, 3, 0.5f, "bridgeEntryPoint", true);
		entry.layer = 2;
		GameObject exit = Make("bridge exit", spawn.transform, 0, -1.5f, 15);
		Box(exit, 3, 3, 0.5f, "bridgeExitPoint", true);
		exit.layer = 2;
		GameObject marked = Make("marked ground", spawn.transform, 0, -2.6f, 21.625f);
		// The marked box spans z 17 to 26.25, and its top at -2.1 lies 0.9 above the ground.
		Box(marked, 6, 1, 9.25f, "terrainIdentifier");
		marked.layer = 18;
		// The obstacle spans z 26.25 to 26.75, starting exactly where the marked ground ends, and
		// stands from the ground at -3 up to 1.
		Box(Make("obstacle", spawn.transform, 0, -1, 26.5f), 6, 4, 0.5f, "bigObstacle");
		// The idle world at z 24.5 lies inside the marked ground's span.
		ChillWorld(spawn.transform, 0, -1.1f, 24.5f);

		GameObject spot = Make("lie-down spot", spawn.transform, 0, -2, -3);
		spot.AddComponent<fillGauge>();
		GameObject gaugeParticles = Make("gauge particles", spot.transform);
		Particles(gaugeParticles, true);
		Particles(Make("gauge sparkles", gaugeParticles.transform));
		// The forest floor covers z -19 to -9, half a unit above the ground, behind the lie-down
		// spot at -3.
		Floor("forest floor", spawn.transform, 0, -2.5f, -14, 10).AddComponent<terrainSpeedAffect>();

		GameObject far = Make("distant flowers", spawn.transform, 0, -2, 35);
		far.AddComponent<hideWhenFarAway>();
		far.AddComponent<hideChildParticlesIfPlayerAway>();
		Renderer(Make("far plant", far.transform), Mat("far plant"));
		Particles(Make("far particles", far.transform), true, true);
		// These three particle children differ only in their tag: none, LOD, and
		// doNotActivateRenderer on the next line.
		Particles(Make("far particles LOD", far.transform), true, true).gameObject.tag = "LOD";
		Particles(Make("far particles kept", far.transform), true, true).gameObject.tag = "doNotActivateRenderer";

		// The loading, title and ending objects.
		GameObject hsObject = Make("HSController");
		Controller(hsObject);
		generateWorld world = hsObject.AddComponent<generateWorld>();
		world.forestPrefab = instantForest.transform;
		world.footstepsPrefab = footsteps.transform;
		// generateWorld receives the instant forest, while the character's animControl gets the
		// growing one.
		world.corpse = corpse.transform;

		GameObject title = Make("titleScreenCam", null, 0, 60, -40);
		title.AddComponent<Camera>();
		titleScreenCam titleScript = title.AddComponent<titleScreenCam>();
		titleScript.kid = Make("kid", title.transform, 0, -2, 6).transform;
		titleScript.fade = Particles(Make("title fade", title.transform));
		// The menu sky camera shares the title camera's position.
		GameObject sky = Make("menu sky camera", null, 0, 60, -40);
		titleScript.menuSkyCam = sky.AddComponent<Camera>();
		GameObject intro = Make("INTRO", null, 0, 20, 0);
		GameObject introCam = Make("intro camera", intro.transform);
		// The intro camera is tagged MainCamera like the rig's camera, but it starts disabled, and
		// so does its camShake.
		introCam.tag = "MainCamera";
		Camera introCamera = introCam.AddComponent<Camera>();
		introCamera.enabled = false;
		introCam.AddComponent<camShake>().enabled = false;
		introCam.AddComponent<introCamRot>();
		titleScript.introCam = introCamera;
		GameObject cockpit = Make("cockpitParticlesFade", intro.transform, 0, 0, 1);
		titleScript.fadeCockpit = Particles(cockpit);
		cockpit.AddComponent<pauseParticlesAfterTime>().timeBeforePause = 3;
		Particles(Make("tuto Particle System"));
		GameObject alert = Make("alertParticle");
		Particles(alert);
		AudioSource alarm = alert.AddComponent<AudioSource>();
		alarm.clip = Clip("air alarm", 2);
		alarm.playOnAwake = false;
		GameObject endingFade = Make("ending fade");
		Particles(endingFade);
		endingFade.AddComponent<pauseParticlesAfterTime>().timeBeforePause = 4;
		GameObject surrender = Make("surrenderPrtkl");
		Particles(surrender);
		surrenderParticle surrenderScript = surrender.AddComponent<surrenderParticle>();
		surrenderScript.first = new Texture2D(16, 16) { name = "surrender" };
		surrenderScript.second = new Texture2D(16, 16) { name = "are you sure" };
		GameObject endScreen = Make("end screen");
		Particles(endScreen);
		endScreen.AddComponent<endScreenParticles>();
		GameObject iniP = Make("ini particles");
		Particles(iniP);
		iniP.AddComponent<iniParticles>();
		Make("Directional Light").AddComponent<Light>().enabled = false;
		GameObject errors = Make("error messages");
		errorMsgs errorScript = errors.AddComponent<errorMsgs>();
		errorScript.text1 = Make("error 1", errors.transform).AddComponent<SpriteRenderer>();
		errorScript.text2 = Make("error 2", errors.transform).AddComponent<SpriteRenderer>();
		// Both error sprites start fully transparent.
		errorScript.text1.color = errorScript.text2.color = Color.clear;

		// The pod the player wakes up beside.
		GameObject pod = Make("pod", null, 0, -100, 0);
		// The pod starts 100 units below the origin. Its explosion sound does not play on awake,
		// and its burnt renderer starts off.
		spawnPod podScript = pod.AddComponent<spawnPod>();
		AudioSource podSound = pod.AddComponent<AudioSource>();
		podSound.clip = Clip("pod explosion", 3);
		podSound.playOnAwake = false;
		Particles(Make("boom", pod.transform));
		GameObject podBod = Make("podBod", pod.transform);
		Particles(Make("pod smoke", podBod.transform), true, true);
		Make("door", pod.transform, 1, 0, 0).AddComponent<podDoor>();
		GameObject shell = Make("shell", pod.transform, 0, 1, 0);
		Renderer(shell, Mat("pod"));
		// The shell collides through its own 2-unit quad, separate from the unit quad it renders.
		shell.AddComponent<MeshCollider>().sharedMesh = Quad(2);
		podScript.boomPod = Renderer(Make("boomPod", pod.transform), Mat("burnt pod"));
		podScript.boomPod.enabled = false;
		Sphere(Make("bumper", pod.transform, 0, 1, 0), 0.8f);
		GameObject redLight = Make("red light", pod.transform, 0, 2, 0);
		redLight.AddComponent<Light>();
		// The red light gets two spots at the same height, half a unit to either side.
		redLight.AddComponent<redLightBlinkAndMove>().positions = new[] { Make("light spot 1", pod.transform, 0.5f, 2, 0).transform, Make("light spot 2", pod.transform, -0.5f, 2, 0).transform };

		// Border plants in a ring; those off the terrain go.
		GameObject border = Make("border", null, 0, 1, 0);
		border.AddComponent<spawnBorder>();
		GameObject borderPlant = Make("border plant", border.transform);
		// The plant template sits 125 from the ring's centre, five units beyond the terrain's
		// reach of 120 along each axis.
		GameObject plant = Make("plant", borderPlant.transform, 0, 0, 125);
		plant.AddComponent<keepOnlyOneChild>().active = false;
		for (int i = 0; i < 3; i++) Renderer(Make("variant " + (i + 1), plant.transform), Mat("border plant"));

		// The other cameras.
		GameObject trailer = Make("Camera Trailer", null, 0, 30, -20);
		trailer.AddComponent<Camera>();
		trailer.AddComponent<flyCam>();
		GameObject skyCam = Make("sky camera");
		skyCam.AddComponent<Camera>();
		skyCam.AddComponent<trackRotationOther>().target = mainCam.transform;
		// The sky camera tracks the main camera's rotation, and its own colour correction goes to
		// the main camera's changePerception.
		perception.additional_colorScript = skyCam.AddComponent<ColorCorrectionCurves>();
		GameObject extra = Make("extra camera", null, 0, 10, -10);
		extra.AddComponent<Camera>().enabled = false;
		extra.AddComponent<additionalCameraMovement>();

		// Screen-space helpers: quitting, screenshots.
		GameObject escape = Make("escape sprite");
		escape.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		escape.AddComponent<escapeToQuit>();
		takeScreenShot shot = Make("screenshot").AddComponent<takeScreenShot>();
		shot.uiElmt = gauge.transform;
		// This lookup needs the "tuto Particle System" object made earlier in this method, and the
		// renderer that Particles added to it. Creating that object below this line would make
		// Find return null.
		shot.particleUIs = new[] { GameObject.Find("tuto Particle System").GetComponent<ParticleSystemRenderer>() };

		// Scenery and the scripts that other scripts or host events call.
		GameObject movementTarget = Make("movementTarget");
		movementTarget.AddComponent<targetPointAndClick>();
		drifter.target = movementTarget.transform;
		anchor.AddComponent<stickTo>().target = pathfinder.transform;
		rotateWithMouse rot = anchor.AddComponent<rotateWithMouse>();
		// Layers 0 (Default) and 11 as a bit mask: 1 | 2048 = 2049.
		rot.collisionLayers = (1 << 0) | (1 << 11);
		anchor.AddComponent<targetMovementDirection>().target = movementTarget.transform;
		Make("batcher").AddComponent<batchtrees>().batchedMat = batched;
		GameObject spaghetti = Make("spaghetti", null, 5, 1, 5);
		Renderer(spaghetti, Mat("spaghetti"));
		spaghetti.AddComponent<spaghettiGrow>();
		GameObject desertWorm = Make("desert worm", null, 0, 5, 0);
		desertWorm.AddComponent<desertWormSpawn>();
		desertWorm.AddComponent<rotateAndScale>();
		Make("windmill", null, 20, 1, -20).AddComponent<constantRotation>().eulerRot = new Vector3(0, 30, 0);
		GameObject cricket = Make("cricket", null, -20, 1, -20);
		AudioSource chirp = cricket.AddComponent<AudioSource>();
		chirp.clip = Clip("cricket", 2);
		chirp.loop = true;
		cricket.AddComponent<randomizePitch>();
		GameObject backpack = Make("backpack");
		backpack.AddComponent<Rigidbody>().isKinematic = true;
		backpack.AddComponent<rbodyFollow>().target = bust.transform;
		Make("shadow light", null, 0, 5, 0).AddComponent<smoothFollowWithOffset>().target = pathfinder.transform;
		Make("horizon plant", null, 30, 1, 30).AddComponent<lookAtHorizontal>();
		Make("compo element", Make("compo", null, -30, 2, 30).transform).AddComponent<makeBeautifulCompo>();
		GameObject dust = Make("dust", null, 0, 1, 0);
		Particles(dust, true, true);
		dust.AddComponent<trackPlayerPos>();
		GameObject scaled = Make("scaled tree", null, 40, 1, 40);
		createTree_scale scaleScript = scaled.AddComponent<createTree_scale>();
		scaleScript.growCurve = Rise();
		// The scale tree's parts get new bark materials of their own, not the forests' material.
		scaleScript.treeBranch = Part("scale branch", scaled.transform, Mat("bark"), "nextBranchSpawnPoint", "rootSpawnPoint").transform;
		scaleScript.treeRoot = Part("scale root", scaled.transform, Mat("bark"), "endBone").transform;
		GameObject lone = Tree("lone tree", null, false, Mat("bark"), Mat("leaves"));
		// Tree placed the lone tree at the origin; moving it afterwards carries its child
		// templates along.
		lone.transform.position = new Vector3(-40, 1, 40);
		lone.AddComponent<addTreeOnInstantiate>();
	}

	// Elements that show themselves when the player idles near them.
	static void ChillWorld(Transform parent, float x, float y, float z)
	{
		// Each element below carries a genericChillDetector next to its own behaviour.
		GameObject chill = Make("idle world", parent, x, y, z);
		GameObject plants = Make("chill plants", chill.transform, 1.5f, -0.5f, 0);
		plants.AddComponent<genericChillDetector>();
		plants.AddComponent<plantShowHide>().gcurve = Rise();
		Renderer(Make("chill leaf 1", plants.transform), Mat("chill leaf"));
		Renderer(Make("chill leaf 2", plants.transform, 0.3f), Mat("chill leaf"));
		GameObject reactive = Make("reactive element", chill.transform, -1.5f, -0.5f, 0);
		reactive.AddComponent<genericChillDetector>();
		reactive.AddComponent<reactiveElement>();
		Make("reactive petal", reactive.transform).AddComponent<Animator>();
		GameObject flowers = Make("chill flowers emitter", chill.transform, 1.5f, -0.5f, 1.5f);
		Particles(flowers, false, true);
		flowers.AddComponent<genericChillDetector>();
		flowers.AddComponent<chillFlowers>();
		GameObject trail = Make("particle trail", chill.transform, -1.5f, 0, 1.5f);
		Particles(trail, false, true);
		trail.AddComponent<genericChillDetector>();
		trail.AddComponent<trailOfParticles>();
		for (int i = 0; i < 3; i++)
		{
			// The three homes sit at x 0, 0.1 and 0.2, half a unit back. Every firefly is named
			// "firefly", so Named returns only the first.
			GameObject home = Make("firefly home " + (i + 1), chill.transform, 0.1f * i, 0, -0.5f);
			GameObject fly = Make("firefly", home.transform);
			fly.AddComponent<genericChillDetector>();
			fly.AddComponent<fireflyBehaviour>();
			Make("firefly trail", fly.transform).AddComponent<TrailRenderer>().sharedMaterial = Mat("firefly");
		}
	}

	// ---- level 1: the walker ----

	static void Walker()
	{
		GameObject ground = Make("ground", null, 0, -0.5f, 0);
		// A 200-unit box centred at y -0.5, so its top is at y 0.
		Box(ground, 200, 1, 200, "terrain");
		GameObject cam = Make("Main Camera", null, 0, 5, -10);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject forest = Forest(true, Mat("batched leaves"));
		// As in Game, the forest template is built before the table is cleared, so its names do
		// not shadow the walker's objects.
		named.Clear();
		GameObject hsObject = Make("HSController");
		Controller(hsObject);

		GameObject target = Make("walk target", null, 0, 0, 30);
		GameObject agent = Make("walker agent");
		agent.AddComponent<NavMeshAgent>();
		agent.AddComponent<navAgentTarget>().target = target.transform;
		GameObject walker = Make("walker", agent.transform, 0, 1, 0);
		// The walker and its helmet are on layer 15; both have kinematic bodies and disabled
		// colliders.
		walker.layer = 15;
		walker.AddComponent<walkAnim>().forestPrefab = forest.transform;
		Box(walker, 0.6f, 2, 0.6f).enabled = false;
		walker.AddComponent<Rigidbody>().isKinematic = true;
		// Unlike the game's footprints, the walker's particles emit and play from the start.
		Particles(walker, true, true);
		walker.AddComponent<recordFootstepsPositions>();
		GameObject helmet = Make("helmet_glass", walker.transform, 0, 0.8f, 0);
		helmet.layer = 15;
		helmet.AddComponent<Rigidbody>().isKinematic = true;
		Sphere(helmet, 0.3f, false);
		GameObject marks = Make("ground marks");
		Renderer(marks, Mat("ground marks"));
		marks.AddComponent<trackPlayerPos_meshrend>();
	}
}
