/*
 * Exchanges world data with a web server. Forests and bodies are single points and trails are
 * lists of points, all sent as comma-separated invariant-culture coordinates. Each upload adds an
 * MD5 of the payload plus a per-kind key and goes out as a URL query string. Downloads split the
 * reply into lines and pass each parsed point to the generateWorld component on this object,
 * yielding between spawns. begin() must be called to start the three loads together; the forest
 * load also holds the intro, turns the camera back on, computes the spawn point and sets
 * isDoneGenerating.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;

public class HSController : MonoBehaviour {

	//doneGenerating
	public static bool isDoneGenerating= false;

	/// <summary>
	/// Holds the raw text of the latest forest download response.
	/// </summary>
	public string compiledCoords = "";
	
	public string[] coordsAsStringsArray;
	
	//forests
	private string secretKey = "YOUR_FOREST_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server

	public string addScoreURL = "http://herbarium-server.example/herbarium/addforest.php5?"; //be sure to add a ? to your url
	
	public string highscoreURL = "http://herbarium-server.example/herbarium/display.php5";
	
	
	public string compiledCoords_trails = "";
	
	public string[] coordsAsStringsArray_trails;
	
	
	
	//trails
	private string secretKey_trails = "YOUR_TRAIL_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server

	public string addScoreURL_trails = "http://herbarium-server.example/herbarium/addtrail.php5?"; //be sure to add a ? to your url
	
	public string highscoreURL_trails = "http://herbarium-server.example/herbarium/displayTrails.php5";
	
	
	
	
	
	public string compiledCoords_bodies = "";
	
	public string[] coordsAsStringsArray_bodies;
	
	
	
	//bodieis
	private string secretKey_bodies = "YOUR_BODY_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server

	public string addScoreURL_bodies = "http://herbarium-server.example/herbarium/addcorpse.php5?"; //be sure to add a ? to your url
	
	public string highscoreURL_bodies = "http://herbarium-server.example/herbarium/displaycorpses.php5";

	void Start(){
	}
	
	public void begin(){
		StartCoroutine("GetScores");		
		StartCoroutine("GetScores_trails");	
		StartCoroutine("GetScores_corpses");	
	}
	
	public void addForest(Vector3 _coords){
		StartCoroutine("PostScores",translateVector3toString(_coords));
	}
	
	public void addCorpse(Vector3 _coords){
		StartCoroutine("PostScores_corpses",translateVector3toString(_coords));
	}
	
	/// <summary>
	/// Joins the points as "x,y,z;x,y,z;..." and then trims the trailing ';'. An empty list still
	/// posts an empty string.
	/// </summary>
	public void addFootsteps(List<Vector3> _coordsArray){
		string _trail = string.Empty;
		foreach(Vector3 coord in _coordsArray){
			_trail = _trail + translateVector3toString(coord)+";";
		}
		
		if(_trail.Length > 0)
			_trail = _trail.Remove(_trail.Length - 1);
		
		StartCoroutine("PostScores_trails",_trail);
	}
	
	/// <summary>
	/// InvariantCulture keeps '.' as the decimal separator whatever the device locale, so commas
	/// only ever separate components. For example, (1.5, 0, -2) gives "1.5,0,-2".
	/// </summary>
	string translateVector3toString(Vector3 source){
		string _coord = source.x.ToString(CultureInfo.InvariantCulture)+","+source.y.ToString(CultureInfo.InvariantCulture)+","+source.z.ToString(CultureInfo.InvariantCulture);
		Debug.Log("computed position: "+ _coord);
		return _coord;
	}
	
	/// <summary>
	/// Input that doesn't split into exactly three parts yields Vector3.zero. A part that isn't a
	/// number makes float.Parse throw, which ends the calling coroutine.
	/// </summary>
	Vector3 translateStringToVector3(string source){
		string[] thecoords = source.Split(',');
		if(thecoords.Length == 3){
			Vector3 result = new Vector3(float.Parse(thecoords[0], CultureInfo.InvariantCulture),float.Parse(thecoords[1], CultureInfo.InvariantCulture),float.Parse(thecoords[2], CultureInfo.InvariantCulture));
			
			return result;
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// Splits one trail line on ';' into its "x,y,z" entries, reversing the joining done in
	/// addFootsteps.
	/// </summary>
	string[] translateStringToArrayOfCoordAsStrings(string _source){
		string[] coordsAsStringsArray = _source.Split(';');
		return coordsAsStringsArray;
	}
	
	
	IEnumerator PostScores(string coordsAsString) {
		Debug.Log("uploading content: "+coordsAsString);
		// The server can recompute MD5(payload + key) and compare. The payload is URL-escaped, but
		// the hash is sent as computed because it contains only hex digits.
		string hash = Md5Sum(coordsAsString + secretKey);
		
		string post_url = addScoreURL + "forestcoord=" + WWW.EscapeURL(coordsAsString) + "&hash=" + hash;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		
		// Failures are only logged; nothing retries.
		if (hs_post.error != null)
		{
			print( "There was an error posting the forest: " + hs_post.error );
		}
	}
	
	
	IEnumerator PostScores_trails(string coordsAsString) {
		Debug.Log("uploading trail: "+coordsAsString);
		string hash = Md5Sum(coordsAsString + secretKey_trails);
		
		string post_url = addScoreURL_trails + "footsteps=" + WWW.EscapeURL(coordsAsString) + "&hash=" + hash;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		
		if (hs_post.error != null)
		{
			print( "There was an error posting footsteps: " + hs_post.error );
		}
	}
	
	IEnumerator PostScores_corpses(string coordsAsString) {
		Debug.Log("uploading content: "+coordsAsString);
		string hash = Md5Sum(coordsAsString + secretKey_bodies);
		
		string post_url = addScoreURL_bodies + "bodycoord=" + WWW.EscapeURL(coordsAsString) + "&hash=" + hash;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		
		if (hs_post.error != null)
		{
			print( "There was an error posting the body: " + hs_post.error );
		}
	}
	
	
	
	IEnumerator GetScores()
	{	
		Camera mainCam = Camera.main;
		// The main camera stays off while the world builds and is turned back on only on the
		// success path, since the error path reloads the scene.
		mainCam.enabled = false;
		
		Debug.Log("Loading forests");
		
		// Get the scores from the server.
		WWW hs_get = new WWW(highscoreURL);
		yield return hs_get; 		
		
		generateWorld genscript = GetComponent<generateWorld>();
		List<Vector3> listPos = new List<Vector3>();
		
		
		if (hs_get.error != null)
		{
			print( "There was an error getting forests: " + hs_get.error );
			listPos.Add(Vector3.zero);
			
			FindObjectOfType<errorMsgs>().display();
	
			GameObject.Find("cockpitParticlesFade").GetComponent<ParticleSystem>().Play();	
		   	GameObject.Find("cockpitParticlesFade").GetComponent<pauseParticlesAfterTime>().Start();
			
			FindObjectOfType<AudioListener>().enabled = false;

			// Checks once per frame for Return or keypad Enter and blocks here until one is
			// pressed.
			while(!Input.GetKeyDown("return") && !Input.GetKeyDown("enter"))
				yield return null;
			
			// Statics survive a scene load, so they are reset and a frame is yielded before the
			// current level reloads.
			FindObjectOfType<trackPlayerPos_centralized>().resetAllStatics();
			yield return null;
			Application.LoadLevel(Application.loadedLevel);
		}else {
			Debug.Log(hs_get.text);
			compiledCoords = hs_get.text;
			// Splitting on both '\n' and '\r' with RemoveEmptyEntries handles LF and CRLF replies
			// and drops blank lines, so each entry is one "x,y,z".
			coordsAsStringsArray = compiledCoords.Split("\n\r".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			
			
			
			
			
			foreach (string _coord in coordsAsStringsArray)
			{	
				genscript.spawnForest(translateStringToVector3(_coord));
				listPos.Add(translateStringToVector3(_coord));
				
				// With the 0.4 s pause, 10 forests take about 4 s to appear.
				yield return new WaitForSeconds(0.4f);
			}
			
			// The intro waits until at least 6 s after level load and then another 5 s, however
			// many forests there are. For example, 5 forests take 2 s but the camera still returns
			// at about 11 s.
			while(Time.timeSinceLevelLoad<6){ yield return null;}
			
			yield return new WaitForSeconds(5f);	
			mainCam.enabled =true;
			
			GameObject.Find("cockpitParticlesFade").GetComponent<ParticleSystem>().Play();
			
			FindObjectOfType<musicManager>().endLoading();
			
			yield return new WaitForSeconds(3f);
			
			GameObject.Find("INTRO").SetActive(false);
			
			GameObject.Find("Directional Light").GetComponent<Light>().enabled  = true;
			
			// Receives every parsed forest point, including zero vectors from malformed lines.
			FindObjectOfType<computeSpawnPosition>().compute(listPos);
		
		
			isDoneGenerating = true;
			
			GameObject.Find("tuto Particle System").GetComponent<ParticleSystem>().Play();
			
			// The tutorial particles play. If neither mouse button is held during the first 2 s
			// they are paused; otherwise they keep running.
			float temp = Time.time;
			bool ok = true;
			while(Time.time - temp < 2){
				if(Input.GetMouseButton(0) || Input.GetMouseButton(1)){
					ok = false;
				}		
				yield return null;
			}
			if(ok)
				GameObject.Find("tuto Particle System").GetComponent<ParticleSystem>().Pause();
		}
	}
	
	
		
	
	
	IEnumerator GetScores_trails()
	{
		Debug.Log("Loading trails");
		
		// Get the scores from the server.
		WWW hs_get_trails = new WWW(highscoreURL_trails);
		yield return hs_get_trails;	
		
		if (hs_get_trails.error != null)
		{
			print( "There was an error getting trails: " + hs_get_trails.error );
			
			// On failure the level is not reloaded: particles play and air consumption starts, so
			// the game continues without trails.
			FindObjectOfType<iniParticles>().playParticles();
			
			FindObjectOfType<air>().consume = true;
			
		}else {
			Debug.Log(hs_get_trails.text);
			compiledCoords_trails = hs_get_trails.text;
			coordsAsStringsArray_trails = compiledCoords_trails.Split("\n\r".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			
			generateWorld genscript = GetComponent<generateWorld>();	
			foreach (string _coord in coordsAsStringsArray_trails)
			{	
				
				List<Vector3> positions = new List<Vector3>();
				string[] arrayOfCoord = translateStringToArrayOfCoordAsStrings(_coord);
				
				foreach(string pos in arrayOfCoord){
					// Entries that parse to zero are dropped, so a malformed entry never adds an
					// origin point, and a real (0,0,0) is dropped as well.
					if(translateStringToVector3(pos)!=Vector3.zero)
						positions.Add(translateStringToVector3(pos));
				}
				
				// Each line becomes one trail, and an empty list is still passed on.
				genscript.spawnTrail(positions);
				
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
	
		
	
	
	IEnumerator GetScores_corpses()
	{
		Debug.Log("Loading corpses");
		
		// Get the scores from the server.
		WWW hs_get = new WWW(highscoreURL_bodies);
		yield return hs_get; 		
		
		if (hs_get.error != null)
		{
			print( "There was an error getting corpses: " + hs_get.error ); 
		}else {
			Debug.Log(hs_get.text);
			compiledCoords_bodies = hs_get.text;
			coordsAsStringsArray_bodies = compiledCoords_bodies.Split("\n\r".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			
			generateWorld genscript = GetComponent<generateWorld>();
			List<Vector3> listPos = new List<Vector3>();
			
			foreach (string _coord in coordsAsStringsArray_bodies)
			{	
				// Unlike trails, a malformed line here still spawns a body at the origin.
				genscript.spawnCorpse(translateStringToVector3(_coord));
				
				yield return new WaitForSeconds(0.15f);
			}
			
			// After spawning, the coroutine idles until 6 s after level load before it finishes.
			while(Time.timeSinceLevelLoad<6){ yield return null;}
		}
	}
	
	
	
	/// <summary>
	/// Hex-encodes the MD5 of the UTF-8 bytes with two lowercase digits per byte, so byte 10
	/// becomes "0a". The 16 bytes already make 32 characters, so the final PadLeft adds nothing.
	/// </summary>
	public string Md5Sum(string strToEncrypt)
	{
		System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		// encrypt bytes
		System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Convert the encrypted bytes back to a string (base 16)
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
}
