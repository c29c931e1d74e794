/*
 * Each test starts a fresh game through Play.Start, seeding the in-process server with forest,
 * trail or body lines, advances game time with Play.Do commands, then checks scene objects,
 * component fields and the captured console log. Play keeps one shared server and log in statics,
 * and each Start stops the previous server, so these tests must run one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
	[Fact]
	public void ForestLinesSplitOnCrLfAndBlankLines()
	{
		// One seeded line carries a CRLF and a blank line, so two seeded lines yield three
		// entries; "7,8" has only two parts and is kept in the array, but only the two three-part
		// points are checked as forests.
		Play.Start(new[] { "30,2,-30\r\n\r\n-30,2,-30", "7,8" });
		Play.Do("wait 2", "press mouse0", "wait 4.9");
		Assert.Equal(new[] { "30,2,-30", "-30,2,-30", "7,8" }, Play.Get<HSController>("HSController").coordsAsStringsArray);
		Assert.Contains(Object.FindObjectsOfType<forestGrowth>(), f => f.transform.position.x == 30 && f.transform.position.z == -30);
		Assert.Contains(Object.FindObjectsOfType<forestGrowth>(), f => f.transform.position.x == -30 && f.transform.position.z == -30);
	}

	[Fact]
	public void ANonNumberEndsTheForestLoadAndTheIntroNeverEnds()
	{
		// The middle line cannot be parsed, so only the forest before it is expected, and after 15
		// seconds the camera must still be off with INTRO showing.
		Play.Start(new[] { "30,2,-30", "a,b,c", "-30,2,-30" });
		Play.Do("wait 2", "press mouse0", "wait 15");
		Assert.Contains("FormatException", Play.log.ToString());
		Assert.Single(Object.FindObjectsOfType<forestGrowth>());
		Assert.False(Play.Get<UnityEngine.Camera>("Main Camera").enabled);
		Assert.True(Play.Find("INTRO").activeInHierarchy);
	}

	[Fact]
	public void AShortBodyLineLiesAtTheOrigin()
	{
		// A two-part body line is expected to place the body at x and z of 0, to three decimals.
		Play.Start(bodies: new[] { "9,9" });
		Play.Do("wait 2", "press mouse0", "wait 4.5");
		Vector3 body = Object.FindObjectOfType<deadBodAlign>().transform.position;
		Assert.Equal(0f, body.x, 3);
		Assert.Equal(0f, body.z, 3);
	}

	[Fact]
	public void AForestSnapsToALushPackAndOffTheTerrainGoes()
	{
		// Single throws unless exactly one forest exists, so the point at 300,3,300 is expected to
		// produce none.
		Play.Start(new[] { "150,3,0", "300,3,300" });
		Play.Do("wait 2", "press mouse0", "wait 5");
		Vector3 forest = Object.FindObjectsOfType<forestGrowth>().Single().transform.position;
		Assert.True(Vector3.Distance(Play.Find("lushPack").transform.position, forest) <= 0.1f);
		Assert.Contains("flowers collided with lushpack", Play.log.ToString());
	}

	[Fact]
	public void SpawnDistanceHalvesAfterFortyTries()
	{
		Play.Start();
		Play.Do("wait 1");
		List<Vector3> forests = new List<Vector3>();
		// A 25 by 25 grid, 625 points six units apart, crowds the area so the spawn search runs
		// out of tries at its first distance.
		for (int x = -72; x <= 72; x += 6)
			for (int z = -72; z <= 72; z += 6)
				forests.Add(new Vector3(x, 0, z));
		computeSpawnPosition compute = Play.Get<computeSpawnPosition>("spawnPosition");
		compute.compute(forests);
		Assert.Contains("reached max number of tentatives for spawn position, restarting with half distance", Play.log.ToString());
		Assert.DoesNotContain("aborting", Play.log.ToString());
		Assert.Equal(2.5f, compute.minDistance);
		// The character's world position is the spawn object plus the pathfinder's local offset;
		// every grid point must stay at least the halved distance away.
		Vector3 player = compute.transform.position + Play.Find("character_pathfinder").transform.localPosition;
		Assert.All(forests, f => Assert.True(Vector3.Distance(f, player) >= 2.5f));
	}

	[Fact]
	public void KeepOnlyOneChildPicksByPositionAndOnlyWhenActive()
	{
		Play.Start();
		Transform bushes = Play.Get<generateWorld>("HSController").forestPrefab.Find("instantForest 1/bush/bushes");
		Transform at12 = (Transform)Object.Instantiate(bushes, new Vector3(1, 0, 2), Quaternion.identity);
		Transform at00 = (Transform)Object.Instantiate(bushes, Vector3.zero, Quaternion.identity);
		// The third copy is never made active, so it must keep both children.
		Transform idle = (Transform)Object.Instantiate(bushes, new Vector3(1, 0, 2), Quaternion.identity);
		at12.GetComponent<keepOnlyOneChild>().active = at00.GetComponent<keepOnlyOneChild>().active = true;
		Play.Do("wait 0.1");
		// 1*3 + 2*7 = 17, and 17 % 2 keeps the second.
		Assert.Equal(new[] { "bush B" }, at12.Cast<Transform>().Select(t => t.name));
		Assert.Equal(new[] { "bush A" }, at00.Cast<Transform>().Select(t => t.name));
		Assert.Equal(2, idle.childCount);
	}

	[Fact]
	public void GrowSticksKeepsTheChildThePositionPicks()
	{
		Play.Start();
		Transform tall = Play.Get<generateWorld>("HSController").forestPrefab.Find("instantForest 1/tall thing");
		Transform second = (Transform)Object.Instantiate(tall, new Vector3(1.2f, 0.5f, 0), Quaternion.identity);
		Transform first = (Transform)Object.Instantiate(tall, new Vector3(0.2f, 0, 0), Quaternion.identity);
		second.GetComponent<growSticks>().initialize();
		first.GetComponent<growSticks>().initialize();
		Play.Do("wait 0.1");
		// |0.5 - 2.4| * 2 = 3.8 gives 3 % 2 = 1; |0 - 0.4| * 2 = 0.8 gives 0.
		Assert.Equal(new[] { "tall B" }, second.Cast<Transform>().Select(t => t.name));
		Assert.Equal(new[] { "tall A" }, first.Cast<Transform>().Select(t => t.name));
		// The x scale follows the copy's x position of 1.2: 0.85 + 0.15 * sin(0.84) is about
		// 0.962.
		Assert.Equal(1.5f, second.GetComponentInChildren<MeshRenderer>().sharedMaterial.GetFloat("_progression"));
		Assert.Equal(0.85f + 0.15f * Mathf.Sin(1.2f * 0.7f), second.localScale.x, 4);
	}
}
