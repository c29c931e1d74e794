/*
 * Plays scripted sessions of the game through the Play and Host helpers and asserts on what the
 * scene, its components, the audio and the recorded server requests show afterwards. Each test
 * starts a world from coordinate strings with Play.Start, then advances time and input with
 * Play.Do command strings such as "wait 2", "hold mouse0" or "send batcher MEGABATCH", and most
 * assertions depend on the sum of those waits crossing a timing threshold. Play.Until polls a
 * condition for up to the given number of seconds. Static game state
 * (trackPlayerPos_centralized.hasMovedABit, displaceVertices.isDone, flyCam.active,
 * rotateWithMouse.invertYaxis) carries between steps, and the tests that change process or static
 * state restore it in finally blocks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/JOBS.md, through the example's level 0 (level 1 for the walker).
public class JobTests
{
	/// <summary>
	/// Three "x,y,z" forest coordinates that most tests start from; SpawnAndWakeUp parses them
	/// again to check the spawn keeps its distance from each.
	/// </summary>
	static readonly string[] forests = { "10,2,10", "-12,2,5", "20,2,-15" };

	// The world of the README's start (seed 1, as every test).
	static void StartReadmeWorld() { Play.Start(new[] { "10,2,10", "-20,0,15" }, new[] { "1,1,1;2,1,2;3,1,3" }, new[] { "5,3,-5" }); }

	[Fact]
	public void TitleToIntro()
	{
		// No trails or bodies are given, so only the forest download feeds the intro.
		Play.Start(forests);
		Transform kid = Play.Find("kid").transform, title = Play.Find("titleScreenCam").transform;
		Vector3 kidStart = kid.localPosition, titleStart = title.position;
		// Two idle seconds on the title screen must move both the kid's local position and the
		// title camera.
		Play.Do("wait 2");
		Assert.NotEqual(kidStart, kid.localPosition);
		Assert.NotEqual(titleStart, title.position);
		Play.Do("press mouse0");
		Assert.True(Play.Get<ParticleSystem>("title fade").isPlaying);
		// Five seconds after the click the title scene is gone (Find returns null) and the intro
		// camera, its shake, the intro music and the loading loop have taken over.
		Play.Do("wait 5");
		Assert.True(Play.Get<ParticleSystem>("cockpitParticlesFade").isPlaying);
		Assert.True(Play.Get<Camera>("intro camera").enabled);
		Assert.True(Play.Get<camShake>("intro camera").enabled);
		Assert.True(Play.Get<musicManager>("Main Camera").intro);
		Assert.True(Play.Source("loading loop").isPlaying && Play.Source("loading loop").volume > 0.1f);
		Assert.Contains("Loading forests", Play.log.ToString());
		Assert.Null(GameObject.Find("titleScreenCam"));
		Assert.Null(GameObject.Find("menu sky camera"));
	}

	[Fact]
	public void ForestsDownloadAndEndOfIntro()
	{
		Play.Start(new[] { "10,2,10", "-12,2,5" });
		// The timeline is 2 s of title, the click, then 4.1 s: the main camera is still off while
		// loading runs.
		Play.Do("wait 2", "press mouse0", "wait 4.1");
		Camera main = Play.Get<Camera>("Main Camera");
		Assert.False(main.enabled);
		Play.Do("wait 0.5");
		forestGrowth[] spawned = Object.FindObjectsOfType<forestGrowth>();
		// The tuples compare in order, so the forests spawn in the order of the strings, at their
		// x and z; y is not checked, so the ground may set it.
		Assert.Equal(new[] { (10f, 10f), (-12f, 5f) }, spawned.Select(f => (f.transform.position.x, f.transform.position.z)));
		// At 9.6 s after the click the main camera is still off; at 10.2 s it is on and the "end
		// of loading" one-shot has played.
		Play.Do("wait 5");
		Assert.False(main.enabled);
		Play.Do("wait 0.6");
		Assert.True(main.enabled);
		Assert.Contains(Play.Find("Main Camera").GetComponents<AudioSource>(), s => s.lastOneShot == "end of loading");
		Assert.True(Play.Find("INTRO").activeInHierarchy);
		// INTRO turns itself off within 3.1 s of the end of loading.
		Play.Do("wait 3.1");
		Assert.False(Play.Find("INTRO").activeInHierarchy);
		Assert.True(Play.Get<Light>("Directional Light").enabled);
		// The spawn point has been moved off (0,3,0), so placing it ran before generation was
		// reported done.
		Assert.NotEqual(new Vector3(0, 3, 0), Play.Find("spawnPosition").transform.position);
		Assert.True(HSController.isDoneGenerating);
		ParticleSystem tuto = Play.Get<ParticleSystem>("tuto Particle System");
		Assert.True(tuto.isPlaying);
		// The tutorial particles pause 2.1 s after they start.
		Play.Do("wait 2.1");
		Assert.True(tuto.paused);
		Play.Do("wait 7");
		// Seven seconds later no AudioSource on the main camera still holds the loading loop clip.
		Assert.DoesNotContain(Play.Find("Main Camera").GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "loading loop");
	}

	[Fact]
	public void ForestsDownloadFails()
	{
		// With up: false the server is down, so the forest request fails.
		Play.Start(up: false);
		// The same 2 s, click and 6 s that reach the end of loading in the other tests here end in
		// the error sprites at full white instead.
		Play.Do("wait 2", "press mouse0", "wait 6");
		Assert.Contains("There was an error getting forests", Play.log.ToString());
		Assert.Equal(Color.white, Play.Get<SpriteRenderer>("error 1").color);
		Assert.Equal(Color.white, Play.Get<SpriteRenderer>("error 2").color);
		Assert.True(Play.Get<ParticleSystem>("cockpitParticlesFade").isPlaying);
		Assert.False(Play.Get<AudioListener>("Main Camera").enabled);
		// The trails fail too: the start particles play and the air is consumed.
		Assert.True(Play.Get<ParticleSystem>("ini particles").isPlaying);
		Assert.True(Play.Get<air>("air gauge").consume);
		// Set by hand so that the return-key restart below can be seen clearing it.
		trackPlayerPos_centralized.hasMovedABit = true;
		Play.Do("wait 2");
		Assert.Null(GameObject.Find("titleScreenCam"));
		// A fresh level is shown by the title camera being back and under 0.2 s passing since the
		// level load.
		Play.Do("press return", "wait 0.1");
		Assert.False(trackPlayerPos_centralized.hasMovedABit);
		Assert.NotNull(GameObject.Find("titleScreenCam"));
		Assert.True(Time.timeSinceLevelLoad < 0.2f);
	}

	[Fact]
	public void TrailsDownload()
	{
		// The first trail holds a "0,0,0" point between two real ones; the second ends with a ";"
		// that leaves an empty segment.
		Play.Start(forests, new[] { "1,1,1;0,0,0;2,1,2", "3,1,3;4,1,4;" });
		Play.Do("wait 2", "press mouse0", "wait 4.2");
		generateFootsteps[] trails = Object.FindObjectsOfType<generateFootsteps>();
		Assert.Equal(2, trails.Length);
		// Each kind keeps its own reply: the trails do not overwrite the forests'.
		HSController hs = Play.Get<HSController>("HSController");
		// Raw trail replies are kept joined by "\n", apart from the forest replies checked on the
		// next line.
		Assert.Equal("1,1,1;0,0,0;2,1,2\n3,1,3;4,1,4;", hs.compiledCoords_trails);
		Assert.Equal(string.Join("\n", forests), hs.compiledCoords);
		// Parsing drops the (0,0,0) point and the empty trailing segment: "1,1,1;0,0,0;2,1,2"
		// gives two positions, and so does "3,1,3;4,1,4;".
		Assert.Equal(new[] { new Vector3(1, 1, 1), new Vector3(2, 1, 2) }, trails[0].positions);
		Assert.Equal(new[] { new Vector3(3, 1, 3), new Vector3(4, 1, 4) }, trails[1].positions);
		// Emission is off until the trail has drawn, then on but paused, with the trail object
		// left at its last point (2,1,2).
		ParticleSystem steps = trails[0].GetComponent<ParticleSystem>();
		Assert.False(steps.enableEmission);
		Play.Do("wait 3");
		Assert.True(steps.enableEmission);
		Assert.True(steps.paused);
		Assert.Equal(new Vector3(2, 1, 2), trails[0].transform.position);
	}

	[Fact]
	public void CorpsesDownload()
	{
		Play.Start(forests, bodies: new[] { "5,3,-5" });
		Play.Do("wait 2", "press mouse0", "wait 4.2");
		Transform corpse = Object.FindObjectOfType<deadBodAlign>().transform;
		HSController hs = Play.Get<HSController>("HSController");
		// Body replies go to their own array and leave the forest array equal to the three forest
		// strings.
		Assert.Equal(new[] { "5,3,-5" }, hs.coordsAsStringsArray_bodies);
		Assert.Equal(forests, hs.coordsAsStringsArray);
		// A ray dropped from 10 units above (5,-5) finds the terrain under the body's x and z.
		Assert.True(Physics.Raycast(new Vector3(5, 10, -5), -Vector3.up, out RaycastHit ground));
		Assert.Equal("terrain", ground.collider.tag);
		// The body sits exactly on the hit point, its up within 0.5° of the ground normal and more
		// than 0.1° off world up, so it follows the slope.
		Assert.True(ground.point == corpse.position);
		Assert.True(Vector3.Angle(ground.normal, corpse.up) < 0.5f);
		Assert.True(Vector3.Angle(Vector3.up, corpse.up) > 0.1f);
	}

	[Fact]
	public void UploadsOfDeathTrailAndGrownForest()
	{
		Play.Start(forests);
		Play.WakeUp();
		// Three seconds of walking records the footsteps that go into the trail upload.
		Play.Do("hold mouse0", "wait 3", "release mouse0");
		Vector3 body = Play.Find("character").transform.position;
		Vector3[] steps = Play.Get<recordFootstepsPositions>("footprints").positions.ToArray();
		// Almost no air left means death within 0.2 s, which sends one corpse and one trail
		// upload.
		Play.Get<air>("air gauge").currentAir = 0.01f;
		Play.Do("wait 0.2");
		string corpse = Play.Uploads("addcorpse").Single(), trail = Play.Uploads("addtrail").Single();
		// Each body coordinate goes through Math.Round (half to even) and invariant culture, then
		// is joined with commas: (3.4, 2.6, -1.5) gives "3,3,-2".
		string place = string.Join(",", new[] { body.x, body.y, body.z }.Select(v => System.Math.Round(v).ToString(System.Globalization.CultureInfo.InvariantCulture)));
		Assert.Equal(place, Play.Field(corpse, "bodycoord"));
		// The hash is the MD5 of the posted coordinate string with a fixed key string appended.
		Assert.Equal(Play.Md5(place + "YOUR_BODY_SECRET_KEY"), Play.Field(corpse, "hash"));
		string path = Play.Field(trail, "footsteps");
		// One ";"-separated entry per recorded footstep and no trailing separator: 12 steps post
		// 11 separators.
		Assert.Equal(steps.Length, path.Split(';').Length);
		Assert.False(path.EndsWith(";"));
		Assert.Equal(Play.Md5(path + "YOUR_TRAIL_SECRET_KEY"), Play.Field(trail, "hash"));

		// A forest grown at x.5 and z.5 (clear of the course) posts its position rounded half to even.
		Vector3 spawn = Play.Find("spawnPosition").transform.position;
		// An even number plus 6.5 in x and an even number minus 4.5 in z: spawn.x 3.2 gives
		// 2·1+6.5 = 8.5, and spawn.z -7 gives 2·(-4)-4.5 = -12.5.
		Vector3 spot = Play.OpenGround(new Vector3(2 * Mathf.Floor(spawn.x / 2) + 6.5f, spawn.y, 2 * Mathf.Floor(spawn.z / 2) - 4.5f));
		float x = spot.x, z = spot.z;
		Object.Instantiate(Play.Get<animControl>("character").forestPrefab, spot, Quaternion.identity);
		Play.Do("wait 1");
		string forest = Play.Uploads("addforest").Single();
		string[] posted = Play.Field(forest, "forestcoord").Split(',');
		// Half to even then gives x-0.5 and z+0.5: 8.5 posts 8 and -12.5 posts -12.
		Assert.Equal((x - 0.5f).ToString(), posted[0]);
		Assert.Equal((z + 0.5f).ToString(), posted[2]);
		Assert.Equal(Play.Md5(Play.Field(forest, "forestcoord") + "YOUR_FOREST_SECRET_KEY"), Play.Field(forest, "hash"));
		// The corpse, the trail and the forest make exactly three add requests; requests ending in
		// "seed" are left out of the count.
		Assert.Equal(3, Play.server.Requests.Count(r => r.Contains("/herbarium/add") && !r.EndsWith("seed")));
	}

	[Fact]
	public void ForestGrowth()
	{
		// One forest is enough; LoadWorld brings the game to its loaded world.
		Play.Start(new[] { "10,2,10" });
		Play.LoadWorld();
		Transform forest = Play.Find("instantForest 1").transform;
		// Cast from just 0.01 above the forest and only 0.1 down, so the forest must sit on the
		// terrain.
		Assert.True(Physics.Raycast(forest.position + Vector3.up * 0.01f, -Vector3.up, out RaycastHit ground, 0.1f));
		Assert.Equal("terrain", ground.collider.tag);
		// Every template went once used.
		foreach (string template in new[] { "tree", "tall thing", "stick", "bush", "floating" })
			Assert.Null(forest.Find(template));
		// Only clones named "tree(Clone)" are trees; each needs a base branch, some canopy, a root
		// chain with its end, and none of the A parts.
		Transform[] trees = forest.Cast<Transform>().Where(t => t.name == "tree(Clone)").ToArray();
		Assert.NotEmpty(trees);
		foreach (Transform tree in trees)
		{
			Assert.Contains(tree.Cast<Transform>(), t => t.name == "base branch(Clone)");
			Assert.Contains(tree.Cast<Transform>(), t => t.name.StartsWith("canopy") || t.name.StartsWith("mini canopy"));
			// Roots: a chain that ends in an end root.
			Assert.Contains(tree.Cast<Transform>(), t => t.name == "root(Clone)");
			Assert.Contains(tree.Cast<Transform>(), t => t.name == "root end(Clone)");
			Assert.DoesNotContain(tree.Cast<Transform>(), t => t.name == "branch A" || t.name == "canopy A");
		}
		// Some chains bifurcate.
		Assert.Contains(trees, tree => tree.Find("root spawner(Clone)") != null);
		// Tall things and sticks each keep exactly one child, and each bush's "bushes" holds one.
		foreach (Transform stick in forest.Cast<Transform>().Where(t => t.name == "tall thing(Clone)" || t.name == "stick(Clone)"))
			Assert.Equal(1, stick.childCount);
		foreach (Transform bush in forest.Cast<Transform>().Where(t => t.name == "bush(Clone)"))
			Assert.Equal(1, bush.Find("bushes").childCount);
		// Exactly four floating parts come with the forest.
		Assert.Equal(4, forest.Cast<Transform>().Count(t => t.name == "floating(Clone)"));

		// A growing forest animates its branches' growth.
		Vector3 near = Play.OpenGround(Play.Find("spawnPosition").transform.position + new Vector3(8, 0, 0));
		Object.Instantiate(Play.Get<animControl>("character").forestPrefab, near, Quaternion.identity);
		bool growing = false;
		// Up to 120 frames, until any material's _progression lies strictly between 0 and 1.5,
		// which shows growth under way.
		for (int frame = 0; frame < 120 && !growing; frame++)
		{
			Host.Frame();
			growing = Object.FindObjectsOfType<MeshRenderer>().Any(r => r.sharedMaterial != null && r.sharedMaterial.GetFloat("_progression") > 0 && r.sharedMaterial.GetFloat("_progression") < 1.5f);
		}
		Assert.True(growing);

		// After 30 s the forest's leaves are combined into one mesh.
		MeshFilter batch = forest.Find("batch").GetComponent<MeshFilter>();
		// No combined mesh exists yet.
		Assert.Null(batch.sharedMesh);
		// A leaf that holds other parts hands every one of them to its own parent first.
		Transform holder = forest.GetComponentsInChildren<MeshRenderer>().First(r => r.sharedMaterial == batch.GetComponent<batchOneForest>().batchedMat).transform, home = holder.parent;
		Transform[] held = { new GameObject("held 1").transform, new GameObject("held 2").transform, new GameObject("held 3").transform };
		// The three held objects must end up under the holder's old parent once batching runs.
		foreach (Transform t in held) t.parent = holder;
		Play.Do("wait 25");
		Assert.True(batch.sharedMesh.vertices.Length > 0);
		Assert.All(held, t => Assert.Same(home, t.parent));
		// Every renderer under the batch object except the batch's own is turned off after
		// combining.
		Assert.All(batch.GetComponentsInChildren<MeshRenderer>().Where(r => r != batch.GetComponent<MeshRenderer>()), r => Assert.False(r.gameObject.activeSelf));
	}

	[Fact]
	public void SpawnAndWakeUp()
	{
		Play.Start(forests);
		Play.LoadWorld();
		Transform spawn = Play.Find("spawnPosition").transform, player = Play.Find("character_pathfinder").transform;
		foreach (string f in forests)
		{
			string[] p = f.Split(',');
			// The player starts at least 5 units from every forest.
			Assert.True(Vector3.Distance(new Vector3(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2])), player.position) >= 5);
		}
		Assert.True(Physics.Raycast(Play.Find("VanillaPlayer").transform.position, -Vector3.up, out RaycastHit ground));
		Assert.Equal("terrain", ground.collider.tag);
		Vector3 pod = Play.Find("pod").transform.position;
		// The pod lands 2 to 3 units from the spawn point on the ground plane.
		Assert.InRange(Vector2.Distance(new Vector2(pod.x, pod.z), new Vector2(spawn.position.x, spawn.position.z)), 2, 3);
		// The body is tilted to the ground, not upright.
		Assert.True(Vector3.Angle(Vector3.up, player.up) > 0.1f);
		int plants = Play.Find("border").transform.childCount;
		// Between 1 and 39 border plants, so some are placed but not all 40.
		Assert.InRange(plants, 1, 39);

		// A click 2 s in, then 0.1 s, starts the particles and the position tracking.
		Play.Do("wait 2", "press mouse0", "wait 0.1");
		Assert.True(Play.Get<ParticleSystem>("ini particles").isPlaying);
		Assert.True(Play.Get<trackPlayerPos_centralized>("character_pathfinder").startTracktime);
		// Two seconds later the wake-up trigger fires and air starts to drain.
		Play.Do("wait 2");
		Assert.Contains("wakeUpNow", Play.Get<Animator>("character").triggers);
		Assert.True(Play.Get<air>("air gauge").consume);
		// The player stays frozen 3 s after the click and is free by 4.6 s, with footprints
		// emitting.
		Play.Do("wait 1");
		Assert.False(Play.Get<musicManager>("Main Camera").isDead);
		Assert.True(Play.Get<FirstPersonDrifter>("VanillaPlayer").freeze);
		Play.Do("wait 1.6");
		Assert.False(Play.Get<FirstPersonDrifter>("VanillaPlayer").freeze);
		Assert.True(Play.Get<ParticleSystem>("footprints").enableEmission);

		// The pod goes off once the player has been far enough after 15 s.
		Play.Do("hold mouse0", "wait 8", "release mouse0", "wait 14");
		Assert.True(Play.Get<ParticleSystem>("boom").isPlaying);
		Assert.False(Play.Get<MeshRenderer>("shell").enabled);
		Assert.True(Play.Get<MeshRenderer>("boomPod").enabled);
	}

	[Fact]
	public void Walking()
	{
		StartReadmeWorld();
		Play.WakeUp();
		Transform player = Play.Find("VanillaPlayer").transform, body = Play.Find("character_pathfinder").transform;
		FirstPersonDrifter drifter = Play.Get<FirstPersonDrifter>("VanillaPlayer");
		collisionDetector bridge = Play.Get<collisionDetector>("VanillaPlayer");
		Play.Do("hold mouse0");
		// Until returns false if the offset from spawn does not pass 4 in z within 3 s; by then
		// the narrow passage has set squeezeMultiplier to 0.5.
		Assert.True(Play.Until(() => Play.FromSpawn(player.position).z > 4, 3));
		Assert.Equal(0.5f, drifter.squeezeMultiplier);
		// The bridge flag is on between z 12 and 16 and off past it.
		Assert.True(Play.Until(() => Play.FromSpawn(player.position).z > 12, 8));
		Assert.True(bridge.onBridge);
		Assert.True(Play.Until(() => Play.FromSpawn(player.position).z > 16, 8));
		Assert.False(bridge.onBridge);
		Play.Do("wait 6");
		// The big obstacle shortens the step until the player stands just short of it.
		Vector3 stop = player.position;
		Play.Do("wait 1");
		Assert.True(Vector3.Distance(stop, player.position) < 0.05f);
		Assert.InRange(Play.FromSpawn(player.position).z, 25.5f, 26.25f);
		Assert.True(Vector3.Angle(body.forward, Vector3.forward) < 20);
		var steps = Play.Get<recordFootstepsPositions>("footprints").positions;
		// Exactly ten footsteps; each z is a multiple of 0.1 (12.3 → 123 → rounds to 123,
		// difference 0), the first lies over 10 past the spawn, and each is 0.95 to 1.2 from the
		// last.
		Assert.Equal(10, steps.Count);
		Assert.All(steps, p => Assert.True(Mathf.Abs(p.z * 10 - Mathf.Round(p.z * 10)) < 1e-3f));
		Assert.True(steps[0].z > Play.Find("spawnPosition").transform.position.z + 10);
		for (int i = 1; i < steps.Count; i++) Assert.InRange(Vector3.Distance(steps[i], steps[i - 1]), 0.95f, 1.2f);

		// Backwards: the body turns round, and looking back against it slows the walk.
		Play.Do("release mouse0", "hold mouse1", "wait 3");
		Assert.True(Vector3.Angle(body.forward, Vector3.forward) > 155);
		Assert.True(drifter.cameraSpeedMultiplier < 0.75f);
		Assert.True(player.position.z < stop.z - 0.5f);
		// Forest ground, behind the spawn point, halves the step (the air is topped up for the way).
		Play.Get<air>("air gauge").currentAir = 30;
		// The horizontal distance covered in 0.5 s outside a forest is the reference for the step
		// length inside.
		Vector3 last = player.position;
		Play.Do("wait 0.5");
		float outside = Flat(player.position - last);
		Assert.True(Play.Until(() => Play.Get<musicManager>("Main Camera").isInForest, 30));
		Play.Do("wait 1");
		last = player.position;
		Play.Do("wait 0.5");
		// Inside a forest the same half second covers about half as much: 1.0 outside gives 0.45
		// to 0.55 inside.
		Assert.InRange(Flat(player.position - last) / outside, 0.45f, 0.55f);
	}

	[Fact]
	public void Camera()
	{
		Play.Start(forests);
		Play.WakeUp();
		Transform anchor = Play.Find("camera anchor").transform, main = Play.Find("Main Camera").transform;
		// The main camera renders depth, the body's look-at weight is full and the head looks at
		// the named target.
		Assert.Equal(DepthTextureMode.Depth, Play.Get<UnityEngine.Camera>("Main Camera").depthTextureMode);
		Assert.Equal(1f, Play.Get<Animator>("character").lookAtWeight);
		Assert.Equal(Play.Find("HEADLOOKAT_TARGET").transform, Play.Get<headLookAt>("head").target);
		// In the narrow passage, turning brings a wall behind the camera, which pulls it in.
		Play.Do("hold mouse0");
		// Walk until the anchor is 4.5 into the passage, then turn the mouse right for 0.5 s.
		Assert.True(Play.Until(() => Play.FromSpawn(anchor.position).z > 4.5f, 8));
		Play.Do("release mouse0", "mouse 1 0", "wait 0.5", "mouse 0 0");
		// Being pulled in shows as the anchor's x scale dropping below 0.5 within 3 s.
		Assert.True(Play.Until(() => anchor.localScale.x < 0.5f, 3));
		Play.Do("wait 1");

		Quaternion view = anchor.rotation;
		float bust = Play.Find("bust").transform.localEulerAngles.x;
		Play.Do("mouse 1 0", "wait 1");
		// A second turn moves the view over 10° and shifts the composition element to the right.
		Assert.True(Quaternion.Angle(view, anchor.rotation) > 10);
		Assert.True(Play.Find("compo element").transform.localPosition.x > 0);
		Play.Do("mouse 0 0", "wait 3");
		// Three still seconds change the bust's pitch and leave the sky camera matching the main
		// camera within 0.01°.
		Assert.NotEqual(bust, Play.Find("bust").transform.localEulerAngles.x);
		Assert.True(Quaternion.Angle(Play.Find("sky camera").transform.rotation, main.rotation) < 0.01f);

		// Pitch stays within the limits; looking up raises the bloom.
		Play.Do("mouse 0 -1", "wait 3", "mouse 0 0", "wait 2");
		// Looking down stops short of straight down and within 20° of it.
		Assert.True(Vector3.Angle(anchor.forward, -Vector3.up) > 0);
		Assert.True(Vector3.Angle(anchor.forward, -Vector3.up) < 20);
		Play.Do("mouse 0 1", "wait 3", "mouse 0 0", "wait 2");
		// Looking up stops 45 to 60° from vertical, that is 30 to 45° above the horizon, and turns
		// on some bloom.
		Assert.InRange(Vector3.Angle(anchor.forward, Vector3.up), 45, 60);
		Assert.True(Play.Get<UnityStandardAssets.ImageEffects.Bloom>("Main Camera").bloomIntensity > 0);
		// Each press of i flips the static invertYaxis: 1 after the first press, -1 after the
		// second.
		Play.Do("press i");
		Assert.Equal(1f, rotateWithMouse.invertYaxis);
		Play.Do("press i");
		Assert.Equal(-1f, rotateWithMouse.invertYaxis);

		// Idle: the view pans after 3 s, and after 10 s colours and music swell.
		view = anchor.rotation;
		// Six still seconds pan the view more than 1° and raise saturation and music volume above
		// 0.86.
		Play.Do("wait 6");
		Assert.True(Quaternion.Angle(view, anchor.rotation) > 1);
		Assert.True(Play.Get<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>("Main Camera").saturation > 0.86f);
		Assert.True(Play.Get<musicManager>("Main Camera").maxVol > 0.86f);
	}

	[Fact]
	public void SittingAndStanding()
	{
		Play.Start(forests);
		Play.WakeUp();
		Animator anim = Play.Get<Animator>("character");
		AudioSource fx = Play.Get<AudioSource>("character");
		// One second of walking, then 4.9 s still, is not yet enough; 5.1 s sits the character
		// down with its sound.
		Play.Do("hold mouse0", "wait 1", "release mouse0", "wait 4.9");
		Assert.False(anim.bools["sit"]);
		Play.Do("wait 0.2");
		Assert.True(anim.bools["sit"]);
		Assert.Equal("sit down", fx.lastOneShot);
		// Two hundredths of a second of moving stands it up again.
		Play.Do("hold mouse0", "wait 0.02");
		Assert.False(anim.bools["sit"]);
		Assert.Equal("stand up", fx.lastOneShot);
	}

	[Fact]
	public void AirSupply()
	{
		Play.Start(forests);
		Play.WakeUp();
		air supply = Play.Get<air>("air gauge");
		Play.Do("hold mouse0");
		float before = supply.currentAir;
		Play.Do("wait 2");
		// Walking drains about 1 unit per second: 2 s costs 1.95 to 2.05.
		Assert.InRange(before - supply.currentAir, 1.95f, 2.05f);
		Play.Do("release mouse0", "wait 0.5");
		before = supply.currentAir;
		Play.Do("wait 2");
		// Standing drains about 0.6 per second: 2 s costs 1.15 to 1.25.
		Assert.InRange(before - supply.currentAir, 1.15f, 1.25f);
		// The gauge shows air out of 30 as a rounded percentage: 22.5 shows "75%".
		Assert.Equal(Mathf.Round(100 * supply.currentAir / 30) + "%", Play.Get<TextMesh>("percent").text);

		// Just above 30/7 (about 4.29) the alert plays but the character does not struggle yet.
		supply.currentAir = 30 / 7f + 0.005f;
		Play.Do("wait 0.1");
		Assert.True(Play.Get<ParticleSystem>("alertParticle").isPlaying);
		Assert.True(Play.Get<AudioSource>("alertParticle").isPlaying);
		Assert.False(Play.Get<animControl>("character").struggle);
		// Just above 30/18 (about 1.67) the struggle starts, the triangle blinks and motion blur
		// comes on.
		supply.currentAir = 30 / 18f + 0.005f;
		Play.Do("wait 0.1");
		Assert.True(Play.Get<animControl>("character").struggle);
		Assert.True(Play.Get<triangleBlink>("triangle").isBlinking);
		var blur = Play.Get<UnityStandardAssets.ImageEffects.CameraMotionBlur>("Main Camera");
		Assert.True(blur.enabled);
		// Within 3.5 s the air runs out: blur scale near 1, the death trigger fires and the music
		// knows the player is dead.
		Play.Do("wait 3.5");
		Assert.InRange(blur.movementScale, 0.8f, 1.2f);
		Assert.Contains("death", Play.Get<Animator>("character").triggers);
		Assert.True(Play.Get<musicManager>("Main Camera").isDead);
		// Four seconds after death the blur scale is 2 and the tilt-shift blur area 15.
		Play.Do("wait 4");
		Assert.Equal(2f, blur.movementScale);
		Assert.Equal(15f, Play.Get<UnityStandardAssets.ImageEffects.TiltShift>("Main Camera").blurArea);
	}

	[Fact]
	public void Death()
	{
		Play.Start(forests);
		Play.WakeUp();
		Play.Do("hold mouse0", "wait 2", "release mouse0");
		Play.Get<air>("air gauge").currentAir = 0.01f;
		Play.Do("wait 0.1");
		// Death sends exactly one corpse and one trail upload within 0.1 s.
		Assert.Single(Play.Uploads("addcorpse"));
		Assert.Single(Play.Uploads("addtrail"));
		Assert.False(Play.Find("VanillaPlayer").activeInHierarchy);
		Assert.Contains("death", Play.Get<Animator>("character").triggers);
		Assert.True(Play.Get<zoomOnChara>("Main Camera").isZooming);
		// The ending fade starts between 10.9 and 11.2 s after death, and the end screen 3.1 s
		// after that.
		Play.Do("wait 10.8");
		Assert.False(Play.Get<ParticleSystem>("ending fade").isPlaying);
		Play.Do("wait 0.3");
		Assert.True(Play.Get<ParticleSystem>("ending fade").isPlaying);
		Assert.False(Play.Get<ParticleSystem>("end screen").isPlaying);
		Play.Do("wait 3.1");
		Assert.True(Play.Get<ParticleSystem>("end screen").isPlaying);
		// Return fades the listener volume below 0.1 within a second, and the title is back 5.1 s
		// later at full volume.
		Play.Do("press return", "wait 1");
		Assert.True(AudioListener.volume < 0.1f);
		Assert.Null(GameObject.Find("titleScreenCam"));
		Play.Do("wait 5.1");
		Assert.NotNull(GameObject.Find("titleScreenCam"));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void Surrender()
	{
		Play.Start(forests);
		Play.WakeUp();
		// 10.5 s walking then 12.9 s still: the surrender prompt is not up yet, and 0.3 s later it
		// is.
		Play.Do("hold mouse0", "wait 10.5", "release mouse0", "wait 12.9");
		ParticleSystem surrender = Play.Get<ParticleSystem>("surrenderPrtkl");
		ParticleSystemRenderer look = Play.Get<ParticleSystemRenderer>("surrenderPrtkl");
		Assert.False(surrender.isPlaying);
		Play.Do("wait 0.3");
		Assert.True(surrender.isPlaying);
		// Return swaps the prompt's texture for "are you sure".
		Play.Do("press return");
		Assert.Equal("are you sure", look.sharedMaterial.GetTexture("_tex").name);
		// Moving while asked cancels.
		Play.Do("hold mouse0", "wait 0.1", "release mouse0");
		Assert.False(surrender.IsAlive());
		Assert.Equal("surrender", look.sharedMaterial.GetTexture("_tex").name);
		// The air is topped up so that the second request is not cut short by the struggle.
		Play.Get<air>("air gauge").currentAir = 30;
		// A second return 0.5 s after the first leaves the player in place; one 2 s after it (0.5
		// + 1.5) ends the game.
		Play.Do("wait 13.3", "press return", "wait 0.5", "press return");
		Assert.True(Play.Find("VanillaPlayer").activeInHierarchy);
		Play.Do("wait 1.5", "press return");
		Assert.False(Play.Find("VanillaPlayer").activeInHierarchy);
		// Surrender sends one trail upload.
		Assert.Single(Play.Uploads("addtrail"));
		Play.Do("wait 0.1");
		// Three end worms 0.1 s after confirming and five 2.1 s later.
		Assert.Equal(3, Object.FindObjectsOfType<endWorm>().Length);
		Play.Do("wait 2.1");
		Assert.Equal(5, Object.FindObjectsOfType<endWorm>().Length);
		Play.Do("wait 2");
		Assert.Equal("00%", Play.Get<TextMesh>("percent").text);
		Play.Do("wait 1.5");
		// The helmet is detached and falls with physics, its collider on.
		Transform helmet = Play.Find("helmetGO").transform;
		Assert.Null(helmet.parent);
		Assert.False(helmet.GetComponent<Rigidbody>().isKinematic);
		Assert.True(helmet.GetComponent<SphereCollider>().enabled);
		Play.Do("wait 3");
		// Three seconds later the parasite grows, the explosion one-shot has played, and the body
		// has a weight set at key 3.
		Assert.True(Play.Get<MeshRenderer>("parasite 1").sharedMaterial.GetFloat("_growth") > 0);
		Assert.Contains(Play.Find("Main Camera").GetComponents<AudioSource>(), s => s.lastOneShot == "explosion");
		Assert.True(Play.Get<SkinnedMeshRenderer>("body").weights.ContainsKey(3));
		Play.Do("wait 3.5");
		// The blast is detached from its holder and the first grass burst sits exactly at its
		// position.
		Assert.Null(Play.Find("KBOOM").transform.parent);
		Assert.True(Play.Get<ParticleSystem>("KBOOM").isPlaying);
		Assert.True(Play.Get<MeshRenderer>("grass burst 1").enabled);
		Assert.Equal(Play.Find("KBOOM").transform.position, Play.Find("grass burst 1").transform.position);
		// High drag keeps the helmet from moving far after it lands.
		Assert.True(helmet.GetComponent<Rigidbody>().drag > 50);
		musicManager music = Play.Get<musicManager>("Main Camera");
		Assert.True(music.isAForest);
		// The forest music starts on its intro clip at pitch 1.015.
		Assert.Equal(1.015f, music.forestMusic.pitch);
		Assert.Equal("forest intro 1", music.forestMusic.clip.name);
		Play.Do("wait 1");
		Vector3 grown = Object.FindObjectOfType<uploadForest>().transform.position;
		// The grown forest posts each coordinate through Mathf.Round, joined with commas.
		Assert.Equal(string.Join(",", Mathf.Round(grown.x), Mathf.Round(grown.y), Mathf.Round(grown.z)), Play.Field(Play.Uploads("addforest").Single(), "forestcoord"));
		Play.Do("wait 4");
		// The worm trail has faded to zero opacity and the end screen waits; 15 s later the music
		// is on its loop clip, and 1 s after that the end screen plays.
		Assert.Equal(0f, Play.Get<TrailRenderer>("worm trail").sharedMaterial.GetFloat("_opa"));
		Assert.False(Play.Get<ParticleSystem>("end screen").isPlaying);
		Play.Do("wait 15");
		Assert.Equal("forest loop 1", music.forestMusic.clip.name);
		Play.Do("wait 1");
		Assert.True(Play.Get<ParticleSystem>("end screen").isPlaying);
	}

	/// <summary>
	/// Horizontal length only: (3, 9, 4) gives 5.
	/// </summary>
	static float Flat(Vector3 v) { return Vector2.Distance(new Vector2(v.x, v.z), Vector2.zero); }

	[Fact]
	public void Music()
	{
		StartReadmeWorld();
		Play.WakeUp();
		musicManager music = Play.Get<musicManager>("Main Camera");
		Transform player = Play.Find("VanillaPlayer").transform;
		// Walking back from the README spawn reaches a forest within 15 s.
		Play.Do("hold mouse1", "wait 2");
		Assert.True(Play.Until(() => music.isInForest, 15));
		// One more frame lets the music update for the forest before its clips are checked.
		Host.Frame();
		Assert.Equal("desert intro", music.desertMusic.clip.name);
		Assert.True(music.desertMusic.isPlaying);
		Assert.Equal("forest loop 1", music.forestMusic.clip.name);
		Assert.True(music.forestMusic.isPlaying && music.forestMusicAdditional.isPlaying);
		Play.Do("wait 1");
		// The walking layer becomes audible after a second of walking in the forest.
		Assert.True(music.walkingTruSrc.volume > 0.02f);
		Play.Do("wait 4", "release mouse1");
		Assert.True(music.isInForest);
		Assert.True(trackPlayerPos_centralized.hasMovedABit);
		// Idling long enough in a forest brings the drums in near the end of the loop (the air is
		// topped up so that this long visit does not end in death).
		Play.Get<air>("air gauge").currentAir = 30;
		// 13.2 s still is not long enough; the drums flag turns on within the next 15 s.
		Play.Do("wait 13.2");
		Assert.False(music.waitedLongEnough);
		Assert.True(Play.Until(() => music.waitedLongEnough, 15));
		Play.Do("wait 5");
		// Five seconds later the additional layer is louder than the main forest track.
		Assert.True(music.forestMusicAdditional.volume > music.forestMusic.volume);
		// Leaving fades the forest out and stops it.
		Play.Do("hold mouse0");
		Assert.True(Play.Until(() => !music.isInForest, 20));
		Play.Do("release mouse0");
		// Leaving fades the forest track until it stops and its clip is cleared, resets the drums
		// flag and brings the desert above 0.5.
		Assert.True(Play.Until(() => !music.forestMusic.isPlaying, 20));
		Assert.Null(music.forestMusic.clip);
		Assert.False(music.waitedLongEnough);
		Assert.True(music.desertMusic.volume > 0.5f);
	}

	[Fact]
	public void IdleWorld()
	{
		Play.Start(forests);
		Play.WakeUp();
		Play.Do("hold mouse0");
		// Walks past z 25.8 from spawn and waits for the static moved flag, so the idle timer
		// starts from a real stop.
		Assert.True(Play.Until(() => Play.FromSpawn(Play.Find("VanillaPlayer").transform.position).z > 25.8f && trackPlayerPos_centralized.hasMovedABit, 20));
		Play.Do("release mouse0");
		genericChillDetector plants = Play.Get<genericChillDetector>("chill plants");
		Assert.True(plants.isHidden);
		Play.Do("wait 10.2");
		// After 10.2 s still the chill elements are spawned.
		Transform chill = GameObject.Find("chill elements(Clone)").transform, moth = chill.Find("moth"), worm = chill.Find("forest worm");
		Vector3 mothStart = moth.position;
		// Turned round, as the chill elements' random turn may leave it, the moth still wanders round its start.
		moth.rotation = Quaternion.Euler(0, 180, 0);
		Play.Do("wait 2.1");
		Assert.Contains(Play.Find("Main Camera").GetComponents<AudioSource>(), s => s.lastOneShot == "flower appear 1");
		genericChillDetector[] detectors = Play.Find("idle world").transform.GetComponentsInChildren<genericChillDetector>();
		// A detector destroyed meanwhile compares equal to null under Unity's equality and counts
		// as shown.
		Assert.True(Play.Until(() => detectors.All(d => d == null || !d.isHidden), 6));
		Play.Do("wait 0.5");
		Assert.True(Play.Get<MeshRenderer>("chill leaf 1").enabled);
		Assert.Contains("show", Play.Get<Animator>("reactive petal").triggers);
		Assert.True(Play.Get<ParticleSystem>("chill flowers emitter").enableEmission);
		Assert.True(Play.Get<ParticleSystem>("particle trail").enableEmission);
		Assert.True(Play.Get<TrailRenderer>("worm trail").sharedMaterial.GetFloat("_opa") > 0);
		// The worm grows past 1.05 scale, and the moth moves but stays within 2 units of its
		// start.
		Assert.True(worm.localScale.x > 1.05f);
		Assert.NotEqual(mothStart, moth.position);
		Assert.True(Vector3.Distance(mothStart, moth.position) < 2);
		Assert.NotEmpty(Object.FindObjectsOfType<fireflyBehaviour>());

		// Moving hides them again; the chill flowers go 10 s later.
		Play.Do("hold mouse0", "wait 0.5", "release mouse0", "wait 3");
		Assert.True(plants.isHidden);
		Assert.False(Play.Get<MeshRenderer>("chill leaf 1").enabled);
		Assert.Contains("hide", Play.Get<Animator>("reactive petal").triggers);
		Assert.False(Play.Get<ParticleSystem>("chill flowers emitter").enableEmission);
		Assert.True(chill != null);
		Play.Do("wait 7");
		// Seven seconds later the chill elements are destroyed, which Unity's equality reports as
		// null.
		Assert.True(chill == null);

		// Fireflies followed for over 15 s follow on for a while when hidden, from their set time.
		Play.Get<air>("air gauge").currentAir = 30;
		// After 33 s still and a brief move, every firefly's follow time is 10.
		Play.Do("wait 33", "hold mouse0", "wait 0.1", "release mouse0");
		Assert.All(Object.FindObjectsOfType<fireflyBehaviour>(), f => Assert.Equal(10f, f.timeFollow));
	}

	[Fact]
	public void DistanceCulling()
	{
		Play.Start(forests);
		Play.WakeUp();
		Transform far = Play.Find("distant flowers").transform;
		MeshRenderer plant = Play.Get<MeshRenderer>("far plant");
		ParticleSystemRenderer near = Play.Get<ParticleSystemRenderer>("far particles"), lod = Play.Get<ParticleSystemRenderer>("far particles LOD");
		// 35 away: the mesh shows, the particles give way to their LOD stand-in.
		Assert.True(plant.enabled);
		Assert.False(near.enabled);
		Assert.True(lod.enabled);
		Play.Do("hold mouse0");
		// Walking until the flowers are under 29 from the tracked position swaps the LOD particles
		// for the full ones; the "kept" particles stay on.
		Assert.True(Play.Until(() => Vector3.Distance(far.position, trackPlayerPos_centralized.pos) < 29, 12));
		Play.Do("release mouse0", "wait 0.1");
		Assert.True(near.enabled);
		Assert.False(lod.enabled);
		Assert.True(Play.Get<ParticleSystemRenderer>("far particles kept").enabled);
		// While the fly camera flies, distance is measured from it.
		Play.Do("hold backspace", "press f", "release backspace", "wait 0.1");
		// The fly camera starts more than 40 away, so the mesh and the full particles go off and
		// the LOD returns.
		Assert.True(Vector3.Distance(far.position, Play.Find("Camera Trailer").transform.position) > 40);
		Assert.False(plant.enabled);
		Assert.False(near.enabled);
		Assert.True(lod.enabled);
	}

	[Fact]
	public void FlyCamera()
	{
		Play.Start(forests);
		Play.WakeUp();
		UnityEngine.Camera trailer = Play.Get<UnityEngine.Camera>("Camera Trailer"), sky = Play.Get<UnityEngine.Camera>("sky camera");
		// Both the trailer and sky cameras start off.
		Assert.False(trailer.enabled || sky.enabled);
		Play.Do("hold backspace", "press f", "release backspace");
		Assert.True(trailer.enabled && sky.enabled && flyCam.active);
		Transform cam = trailer.transform;
		Vector3 start = cam.position;
		// Two seconds of w and 3 s of coasting cover more than 5 units.
		Play.Do("hold w", "wait 2", "release w", "wait 3");
		float plain = Vector3.Distance(start, cam.position);
		Assert.True(plain > 5);
		// Five presses of p raise the speed so the same input goes 1.4 to 1.6 times as far: 10
		// units becomes 14 to 16.
		Play.Do("press p", "press p", "press p", "press p", "press p");
		start = cam.position;
		Play.Do("hold w", "wait 2", "release w", "wait 3");
		Assert.InRange(Vector3.Distance(start, cam.position) / plain, 1.4f, 1.6f);
		start = cam.position;
		// One second of q climbs more than 2 units.
		Play.Do("hold q", "wait 1", "release q", "wait 3");
		Assert.True(cam.position.y > start.y + 2);
		flyCam fly = Play.Get<flyCam>("Camera Trailer");
		// u sets reactivity to 4.05 and i brings it to 4, compared to three decimals.
		Play.Do("press u");
		Assert.Equal(4.05f, fly.reactivity, 3);
		Play.Do("press i");
		Assert.Equal(4f, fly.reactivity, 3);
		// The same toggle turns off both cameras and the static flag.
		Play.Do("hold backspace", "press f", "release backspace");
		Assert.False(trailer.enabled || sky.enabled || flyCam.active);
	}

	[Fact]
	public void Screenshot()
	{
		Play.Start(forests);
		Play.Do("wait 1");
		// A temporary directory becomes the working directory and HOME so that the screenshot file
		// lands there.
		string dir = System.IO.Directory.CreateTempSubdirectory().FullName, cwd = System.IO.Directory.GetCurrentDirectory(), home = System.Environment.GetEnvironmentVariable("HOME");
		System.IO.Directory.SetCurrentDirectory(dir);
		System.Environment.SetEnvironmentVariable("HOME", dir);
		try
		{
			Transform gauge = Play.Find("air gauge").transform;
			float height = gauge.position.y;
			// f2 hides the surrender and tutorial particles and raises the gauge by 10 for the
			// capture.
			Play.Do("press f2");
			Assert.False(Play.Get<ParticleSystemRenderer>("surrenderPrtkl").enabled);
			Assert.False(Play.Get<ParticleSystemRenderer>("tuto Particle System").enabled);
			Assert.Equal(height + 10, gauge.position.y, 3);
			// The file is not written until the next frame.
			Assert.Empty(System.IO.Directory.GetFiles(dir));
			Host.Frame();
			// After one frame exactly one orchids_*.png exists; after another the hidden parts and
			// the gauge are back.
			Assert.Single(System.IO.Directory.GetFiles(dir), f => f.Contains("orchids_") && f.EndsWith(".png"));
			Host.Frame();
			Assert.True(Play.Get<ParticleSystemRenderer>("surrenderPrtkl").enabled);
			Assert.True(Play.Get<ParticleSystemRenderer>("tuto Particle System").enabled);
			Assert.Equal(height, gauge.position.y, 3);
		}
		finally
		{
			// Restored whatever happens, as later tests share the process's directory and
			// environment.
			System.IO.Directory.SetCurrentDirectory(cwd);
			System.Environment.SetEnvironmentVariable("HOME", home);
		}
	}

	[Fact]
	public void HoldEscapeToQuit()
	{
		Play.Start(forests);
		SpriteRenderer sprite = Play.Get<SpriteRenderer>("escape sprite");
		// One second of holding escape shows the sprite at full white.
		Play.Do("hold escape", "wait 1");
		Assert.Equal(Color.white, sprite.color);
		Play.Do("release escape", "wait 0.5");
		// Half a second after release its alpha has dropped to 0.3 to 0.7.
		Assert.InRange(sprite.color.a, 0.3f, 0.7f);
		// Holding again, quit is not requested at 3.9 s and is by 4.1 s.
		Play.Do("hold escape", "wait 3.9");
		Assert.False(Host.QuitRequested);
		Play.Do("wait 0.2");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void LieDownSpot()
	{
		Play.Start(forests);
		Play.WakeUp();
		Transform player = Play.Find("character_pathfinder").transform, spot = Play.Find("lie-down spot").transform;
		// Reads the material again on each call rather than keeping one reference.
		Material gauge() => Play.Get<ParticleSystemRenderer>("gauge particles").sharedMaterial;
		Play.Do("hold mouse1");
		// Walking back brings the body within 0.8 of the spot within 5 s.
		Assert.True(Play.Until(() => Vector3.Distance(player.position, spot.position) < 0.8f, 5));
		// After 2.5 s still the gauge plays, about half filled.
		Play.Do("release mouse1", "wait 2.5");
		Assert.True(Play.Get<ParticleSystem>("gauge particles").isPlaying);
		Assert.InRange(gauge().GetFloat("_Cutoff"), 0.4f, 0.6f);
		// A mouse button starts the fill again.
		Play.Do("press mouse0");
		Assert.True(gauge().GetFloat("_Cutoff") > 0.98f);
		Play.Do("wait 5.2");
		// 5.2 s after the restart the cutoff reaches 0.01, the character lies down and is snapped
		// within 0.01 of the spot.
		Assert.Equal(0.01f, gauge().GetFloat("_Cutoff"));
		Assert.True(Play.Get<Animator>("character").bools["lieDown"]);
		Assert.Contains("lieDown 0", Play.Get<Animator>("character").triggers);
		Assert.True(Play.Get<stickTo>("character_pathfinder").lyingDown);
		Assert.True(Vector3.Distance(player.position, spot.position) < 0.01f);
		// Walking away clears it.
		Play.Do("hold mouse0", "wait 3", "release mouse0");
		Assert.False(Play.Get<stickTo>("character_pathfinder").lyingDown);
		Assert.Equal(1f, gauge().GetFloat("_Cutoff"));
		Assert.False(Play.Get<ParticleSystem>("gauge particles").isPlaying);
	}

	[Fact]
	public void TerrainDisplacement()
	{
		Play.Start(forests);
		// The static isDone flag is reset by reflection so that the displacement runs again on
		// this load.
		System.Reflection.FieldInfo done = typeof(displaceVertices).GetField("isDone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		done.SetValue(null, false);
		// Starts the host and loads level 0 directly, so the terrain is seen before its first
		// frame.
		Host.Begin(1);
		Levels.Register(Play.url);
		Host.LoadLevel(0);
		GameObject first = GameObject.Find("terrain");
		Mesh mesh = first.GetComponent<MeshFilter>().sharedMesh;
		// vertices returns a copy, so before keeps the undisplaced positions.
		Vector3[] before = mesh.vertices;
		try
		{
			// After one frame the first terrain object is destroyed and a second one shares the
			// same mesh through its collider.
			Host.Frame();
			Assert.Equal(11, first.layer);
			Assert.True(first == null);
			GameObject second = GameObject.Find("terrain");
			Assert.Same(mesh, second.GetComponent<MeshCollider>().sharedMesh);
			Vector3[] after = mesh.vertices;
			// Every 37th vertex moves along +z by Perlin noise of x/10 and y/10: a vertex at
			// (5,2,0) gets PerlinNoise(0.5, 0.2) added to z.
			for (int i = 0; i < before.Length; i += 37)
				Assert.True(before[i] + Vector3.forward * Mathf.PerlinNoise(before[i].x / 10, before[i].y / 10) == after[i]);
			// Some vertex is pushed beyond z 0.5, and the level stays 0.
			Assert.Contains(after, v => v.z > 0.5f);
			Assert.Equal(0, Application.loadedLevel);
		}
		finally
		{
			// The shared mesh and static flag are put back so later tests see the undisplaced
			// terrain and skip the displacement.
			mesh.vertices = before;
			done.SetValue(null, true);
		}
	}

	[Fact]
	public void WalkerLevel()
	{
		Play.Start(forests);
		// Level 1 is the walker level.
		Play.Do("load 1");
		Transform agent = Play.Find("walker agent").transform, walker = Play.Find("walker").transform;
		Play.Do("wait 2");
		// After 2 s the agent is 6 to 7.5 along z, on y 0.
		Assert.InRange(agent.position.z, 6, 7.5f);
		Assert.Equal(0f, agent.position.y, 3);
		// Holding mouse0 tilts the walker and releasing it straightens it within 0.1 s.
		Play.Do("hold mouse0", "wait 0.3");
		Assert.True(Quaternion.Angle(walker.localRotation, Quaternion.identity) > 1);
		Play.Do("release mouse0", "wait 0.1");
		Assert.True(Quaternion.Angle(walker.localRotation, Quaternion.identity) < 0.01f);
		// Return detaches the helmet glass into physics and sends one trail upload.
		Play.Do("press return");
		Transform helmet = Play.Find("helmet_glass").transform;
		Assert.Null(helmet.parent);
		Assert.False(helmet.GetComponent<Rigidbody>().isKinematic);
		Assert.Single(Play.Uploads("addtrail"));
		Play.Do("wait 0.3");
		// By 0.3 s the walker is detached and the agent is off.
		Assert.Null(walker.parent);
		Assert.False(agent.GetComponent<NavMeshAgent>().enabled);
		Vector3 place = walker.position;
		Play.Do("wait 1");
		// The forest posts 0 for x and y and the rounded z of where the walker fell.
		Assert.Equal("0,0," + Mathf.Round(place.z), Play.Field(Play.Uploads("addforest").Single(), "forestcoord"));
	}

	[Fact]
	public void PublicCallsSentAsHostEvents()
	{
		Play.Start(new[] { "10,2,10" });
		Play.WakeUp();
		Material batched = Play.Get<batchtrees>("batcher").batchedMat;
		// Every renderer using the batcher's material counts as a leaf.
		MeshRenderer[] leaves = Object.FindObjectsOfType<MeshRenderer>().Where(r => r.sharedMaterial == batched).ToArray();
		Assert.NotEmpty(leaves);
		Transform home = leaves[0].transform.parent;
		Transform[] held = { new GameObject("held 1").transform, new GameObject("held 2").transform, new GameObject("held 3").transform };
		foreach (Transform t in held) t.parent = leaves[0].transform;
		// MEGABATCH moves the held objects to the leaf's old parent and builds one child mesh with
		// four vertices per leaf: 12 leaves give 48.
		Play.Do("send batcher MEGABATCH");
		Assert.All(held, t => Assert.Same(home, t.parent));
		MeshFilter chunk = Play.Find("batcher").transform.Cast<Transform>().Single(t => t.name == "New Game Object").GetComponent<MeshFilter>();
		Assert.Equal(leaves.Length * 4, chunk.sharedMesh.vertices.Length);
		Assert.All(leaves, r => Assert.False(r.gameObject.activeSelf));

		// Names with spaces are quoted in send commands; moveTo brings the camera within 0.5 of
		// the target in 3 s.
		Play.Do("send \"extra camera\" moveTo endCamPosition", "wait 3");
		Assert.True(Vector3.Distance(Play.Find("extra camera").transform.position, Play.Find("endCamPosition").transform.position) < 0.5f);

		MeshRenderer spaghetti = Play.Get<MeshRenderer>("spaghetti");
		Assert.False(spaghetti.enabled);
		// startGrowing shows the spaghetti and, after a second, progression is 0.4 to 0.6.
		Play.Do("send spaghetti startGrowing", "wait 1");
		Assert.True(spaghetti.enabled);
		Assert.InRange(spaghetti.sharedMaterial.GetFloat("_progression"), 0.4f, 0.6f);

		// Sent away from the spot, a fill is cleared on the next frame.
		Material gauge = Play.Get<ParticleSystemRenderer>("gauge particles").sharedMaterial;
		Assert.Equal(0f, gauge.GetFloat("_Cutoff"));
		// Sent while the player is away from the spot, the fill is reset to a cutoff of 1.
		Play.Do("send \"lie-down spot\" startFill", "wait 0.1");
		Assert.Equal(1f, Play.Get<ParticleSystemRenderer>("gauge particles").sharedMaterial.GetFloat("_Cutoff"));

		Transform body = Play.Find("character_pathfinder").transform;
		// The body starts tilted and resetAlign brings it back to identity within 1.1 s.
		Assert.True(Quaternion.Angle(body.localRotation, Quaternion.identity) > 0.1f);
		Play.Do("send character_pathfinder resetAlign", "wait 1.1");
		Assert.True(Quaternion.Angle(body.localRotation, Quaternion.identity) < 0.01f);

		// die on the walker detaches it, turns off its agent and walk animation, and hands it to
		// physics.
		Play.Do("load 1", "wait 1", "send walker die");
		Transform walker = Play.Find("walker").transform;
		Assert.Null(walker.parent);
		Assert.False(Play.Get<NavMeshAgent>("walker agent").enabled);
		Assert.True(walker.GetComponent<BoxCollider>().enabled);
		Assert.False(walker.GetComponent<Rigidbody>().isKinematic);
		Assert.False(walker.GetComponent<walkAnim>().enabled);
	}

	[Fact]
	public void AmbientMotion()
	{
		Play.Start(forests);
		Transform worm = Play.Find("desert worm").transform, mill = Play.Find("windmill").transform;
		Play.Do("wait 1");
		// The desert worm leaves (0,5,0) within a second.
		Assert.NotEqual(new Vector3(0, 5, 0), worm.position);
		Vector3 scale = worm.localScale;
		Quaternion wormTurn = worm.rotation, millTurn = mill.rotation;
		Play.Do("wait 1");
		Assert.NotEqual(scale, worm.localScale);
		// Over one more second the worm turns about 5° and the windmill about 30°.
		Assert.InRange(Quaternion.Angle(wormTurn, worm.rotation), 4.5f, 5.5f);
		Assert.InRange(Quaternion.Angle(millTurn, mill.rotation), 29, 31);
		AudioSource cricket = Play.Get<AudioSource>("cricket");
		Assert.True(cricket.isPlaying);
		// The cricket plays at a pitch in 0.9 to 1.05 that is not 1.
		Assert.InRange(cricket.pitch, 0.9f, 1.05f);
		Assert.NotEqual(1f, cricket.pitch);

		Transform end = (Transform)Object.Instantiate(Play.Get<animControl>("character").endWormPrefab, new Vector3(0, 1, 0), Quaternion.identity);
		Play.Do("wait 1");
		// A spawned end worm rises above y 2 within a second.
		Assert.True(end.position.y > 2);
		endWorm ew = end.GetComponent<endWorm>();
		// Its x scale is scaleWobble·sin(time·wobble)+1: a scaleWobble of 0.1 with a sine of 0.5
		// gives 1.05.
		Assert.Equal(ew.scaleWobble * Mathf.Sin(Time.time * ew.wobble) + 1, end.localScale.x, 4);
		Play.Do("wait 15");
		// After 15 s its trail is at 0.8 to 1 opacity, and 14.1 s later the worm is destroyed.
		Assert.InRange(end.GetChild(0).GetComponent<TrailRenderer>().sharedMaterial.GetFloat("_opa"), 0.8f, 1);
		Play.Do("wait 14.1");
		Assert.True(end == null);

		// Started again, the ending fade pauses its particles after its time.
		ParticleSystem fade = Play.Get<ParticleSystem>("ending fade");
		// The particles are started by hand and Start is sent again, so the fade pauses them
		// between 3.9 and 4.1 s later.
		fade.Play();
		Play.Do("send \"ending fade\" Start", "wait 3.9");
		Assert.True(fade.isPlaying);
		Play.Do("wait 0.2");
		Assert.True(fade.paused);
	}
}
