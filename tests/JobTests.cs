using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/JOBS.md, through the example's level 0 (level 1 for the walker).
public class JobTests
{
	static readonly string[] forests = { "10,2,10", "-12,2,5", "20,2,-15" };

	[Fact]
	public void TitleToIntro()
	{
		Play.Start(forests);
		Transform kid = Play.Find("kid").transform, title = Play.Find("titleScreenCam").transform;
		Vector3 kidStart = kid.localPosition, titleStart = title.position;
		Play.Do("wait 2");
		Assert.NotEqual(kidStart, kid.localPosition);
		Assert.NotEqual(titleStart, title.position);
		Play.Do("press mouse0");
		Assert.True(Play.Get<ParticleSystem>("title fade").isPlaying);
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
		Play.Do("wait 2", "press mouse0", "wait 4.1");
		Camera main = Play.Get<Camera>("Main Camera");
		Assert.False(main.enabled);
		Play.Do("wait 0.5");
		forestGrowth[] spawned = Object.FindObjectsOfType<forestGrowth>();
		Assert.Equal(new[] { (10f, 10f), (-12f, 5f) }, spawned.Select(f => (f.transform.position.x, f.transform.position.z)));
		Play.Do("wait 5");
		Assert.False(main.enabled);
		Play.Do("wait 0.6");
		Assert.True(main.enabled);
		Assert.Contains(Play.Find("Main Camera").GetComponents<AudioSource>(), s => s.lastOneShot == "end of loading");
		Assert.True(Play.Find("INTRO").activeInHierarchy);
		Play.Do("wait 3.1");
		Assert.False(Play.Find("INTRO").activeInHierarchy);
		Assert.True(Play.Get<Light>("Directional Light").enabled);
		Assert.NotEqual(new Vector3(0, 3, 0), Play.Find("spawnPosition").transform.position);
		Assert.True(HSController.isDoneGenerating);
		ParticleSystem tuto = Play.Get<ParticleSystem>("tuto Particle System");
		Assert.True(tuto.isPlaying);
		Play.Do("wait 2.1");
		Assert.True(tuto.paused);
		Play.Do("wait 7");
		Assert.DoesNotContain(Play.Find("Main Camera").GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "loading loop");
	}

	[Fact]
	public void ForestsDownloadFails()
	{
		Play.Start(up: false);
		Play.Do("wait 2", "press mouse0", "wait 6");
		Assert.Contains("There was an error getting forests", Play.log.ToString());
		Assert.Equal(Color.white, Play.Get<SpriteRenderer>("error 1").color);
		Assert.Equal(Color.white, Play.Get<SpriteRenderer>("error 2").color);
		Assert.True(Play.Get<ParticleSystem>("cockpitParticlesFade").isPlaying);
		Assert.False(Play.Get<AudioListener>("Main Camera").enabled);
		// The trails fail too: the start particles play and the air is consumed.
		Assert.True(Play.Get<ParticleSystem>("ini particles").isPlaying);
		Assert.True(Play.Get<air>("air gauge").consume);
		trackPlayerPos_centralized.hasMovedABit = true;
		Play.Do("wait 2");
		Assert.Null(GameObject.Find("titleScreenCam"));
		Play.Do("press return", "wait 0.1");
		Assert.False(trackPlayerPos_centralized.hasMovedABit);
		Assert.NotNull(GameObject.Find("titleScreenCam"));
		Assert.True(Time.timeSinceLevelLoad < 0.2f);
	}

	[Fact]
	public void TrailsDownload()
	{
		Play.Start(forests, new[] { "1,1,1;0,0,0;2,1,2", "3,1,3;4,1,4;" });
		Play.Do("wait 2", "press mouse0", "wait 4.2");
		generateFootsteps[] trails = Object.FindObjectsOfType<generateFootsteps>();
		Assert.Equal(2, trails.Length);
		Assert.Equal(new[] { new Vector3(1, 1, 1), new Vector3(2, 1, 2) }, trails[0].positions);
		Assert.Equal(new[] { new Vector3(3, 1, 3), new Vector3(4, 1, 4) }, trails[1].positions);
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
		Assert.True(Physics.Raycast(new Vector3(5, 10, -5), -Vector3.up, out RaycastHit ground));
		Assert.Equal("terrain", ground.collider.tag);
		Assert.True(ground.point == corpse.position);
		Assert.True(Vector3.Angle(ground.normal, corpse.up) < 0.5f);
		Assert.True(Vector3.Angle(Vector3.up, corpse.up) > 0.1f);
	}

	[Fact]
	public void UploadsOfDeathTrailAndGrownForest()
	{
		Play.Start(forests);
		Play.WakeUp();
		Play.Do("hold mouse0", "wait 3", "release mouse0");
		Vector3 body = Play.Find("character").transform.position;
		Vector3[] steps = Play.Get<recordFootstepsPositions>("footprints").positions.ToArray();
		Play.Get<air>("air gauge").currentAir = 0.01f;
		Play.Do("wait 0.2");
		string corpse = Play.Uploads("addcorpse").Single(), trail = Play.Uploads("addtrail").Single();
		string place = string.Join(",", new[] { body.x, body.y, body.z }.Select(v => System.Math.Round(v).ToString(System.Globalization.CultureInfo.InvariantCulture)));
		Assert.Equal(place, Play.Field(corpse, "bodycoord"));
		Assert.Equal(Play.Md5(place + "YOUR_BODY_SECRET_KEY"), Play.Field(corpse, "hash"));
		string path = Play.Field(trail, "footsteps");
		Assert.Equal(steps.Length, path.Split(';').Length);
		Assert.False(path.EndsWith(";"));
		Assert.Equal(Play.Md5(path + "YOUR_TRAIL_SECRET_KEY"), Play.Field(trail, "hash"));

		// A forest grown at x.5 and z.5 (clear of the course) posts its position rounded half to even.
		Vector3 spawn = Play.Find("spawnPosition").transform.position;
		float x = 2 * Mathf.Floor(spawn.x / 2) + 6.5f, z = 2 * Mathf.Floor(spawn.z / 2) - 4.5f;
		Object.Instantiate(Play.Get<animControl>("character").forestPrefab, new Vector3(x, spawn.y, z), Quaternion.identity);
		Play.Do("wait 1");
		string forest = Play.Uploads("addforest").Single();
		string[] posted = Play.Field(forest, "forestcoord").Split(',');
		Assert.Equal((x - 0.5f).ToString(), posted[0]);
		Assert.Equal((z + 0.5f).ToString(), posted[2]);
		Assert.Equal(Play.Md5(Play.Field(forest, "forestcoord") + "YOUR_FOREST_SECRET_KEY"), Play.Field(forest, "hash"));
		Assert.Equal(3, Play.server.Requests.Count(r => r.Contains("/herbarium/add") && !r.EndsWith("seed")));
	}

	[Fact]
	public void ForestGrowth()
	{
		Play.Start(new[] { "10,2,10" });
		Play.LoadWorld();
		Transform forest = Play.Find("instantForest 1").transform;
		Assert.True(Physics.Raycast(forest.position + Vector3.up * 0.01f, -Vector3.up, out RaycastHit ground, 0.1f));
		Assert.Equal("terrain", ground.collider.tag);
		// Every template went once used.
		foreach (string template in new[] { "tree", "tall thing", "stick", "bush", "floating" })
			Assert.Null(forest.Find(template));
		Transform[] trees = forest.Cast<Transform>().Where(t => t.name == "tree(Clone)").ToArray();
		Assert.NotEmpty(trees);
		foreach (Transform tree in trees)
		{
			Assert.Contains(tree.Cast<Transform>(), t => t.name == "base branch(Clone)");
			Assert.Contains(tree.Cast<Transform>(), t => t.name.StartsWith("canopy") || t.name.StartsWith("mini canopy"));
			Assert.Contains(tree.Cast<Transform>(), t => t.name.StartsWith("root"));
			Assert.DoesNotContain(tree.Cast<Transform>(), t => t.name == "branch A" || t.name == "canopy A");
		}
		foreach (Transform stick in forest.Cast<Transform>().Where(t => t.name == "tall thing(Clone)" || t.name == "stick(Clone)"))
			Assert.Equal(1, stick.childCount);
		foreach (Transform bush in forest.Cast<Transform>().Where(t => t.name == "bush(Clone)"))
			Assert.Equal(1, bush.Find("bushes").childCount);
		Assert.Equal(4, forest.Cast<Transform>().Count(t => t.name == "floating(Clone)"));

		// A growing forest animates its branches' growth.
		Vector3 near = Play.Find("spawnPosition").transform.position + new Vector3(8, 0, 0);
		Object.Instantiate(Play.Get<animControl>("character").forestPrefab, near, Quaternion.identity);
		bool growing = false;
		for (int frame = 0; frame < 120 && !growing; frame++)
		{
			Host.Frame();
			growing = Object.FindObjectsOfType<MeshRenderer>().Any(r => r.sharedMaterial != null && r.sharedMaterial.GetFloat("_progression") > 0 && r.sharedMaterial.GetFloat("_progression") < 1.5f);
		}
		Assert.True(growing);

		// After 30 s the forest's leaves are combined into one mesh.
		MeshFilter batch = forest.Find("batch").GetComponent<MeshFilter>();
		Assert.Null(batch.sharedMesh);
		Play.Do("wait 25");
		Assert.True(batch.sharedMesh.vertices.Length > 0);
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
			Assert.True(Vector3.Distance(new Vector3(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2])), player.position) >= 5);
		}
		Assert.True(Physics.Raycast(Play.Find("VanillaPlayer").transform.position, -Vector3.up, out RaycastHit ground));
		Assert.Equal("terrain", ground.collider.tag);
		Vector3 pod = Play.Find("pod").transform.position;
		Assert.InRange(Vector2.Distance(new Vector2(pod.x, pod.z), new Vector2(spawn.position.x, spawn.position.z)), 2, 3);
		Assert.True(Vector3.Angle(Vector3.up, player.up) > 0.1f);
		int plants = Play.Find("border").transform.childCount;
		Assert.InRange(plants, 1, 39);

		Play.Do("wait 2", "press mouse0", "wait 0.1");
		Assert.True(Play.Get<ParticleSystem>("ini particles").isPlaying);
		Assert.True(Play.Get<trackPlayerPos_centralized>("character_pathfinder").startTracktime);
		Play.Do("wait 2");
		Assert.Contains("wakeUpNow", Play.Get<Animator>("character").triggers);
		Assert.True(Play.Get<air>("air gauge").consume);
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
}
