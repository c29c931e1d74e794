using UnityEngine;

public class rotateWithMouse : MonoBehaviour {

    public float speedX = 10f;
    public float speedY = 10f;
    public float reactivity = 1f;

    private float accelerationX;
    private float accelerationY;

	public bool verticalAxisOnly;

	public float lowLimit = 60f;
	public float highLimit = 10f;

	public float bringCameraCloserFromLowAngle = 90f;

	private float baseCameraDistance;
	private float cap;
	private RaycastHit hit;
	public LayerMask collisionLayers;

	public static float invertYaxis = -1f;
	public static float speedMultiplier = 1f;

	public float inForestMultiplier = 1f;

	public float endGameMultiplier = 1f;

	private FirstPersonDrifter drifterScript;
	private Transform playerBody;

	void Start () {
		// Scale 1 places the first child at this distance, so each scale value below is a fraction
		// of it.
		baseCameraDistance = Vector3.Distance(transform.position, transform.GetChild(0).position);
		cap = baseCameraDistance;

		drifterScript = FindObjectOfType<FirstPersonDrifter>();
		playerBody = GameObject.Find("character_pathfinder").transform;

		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}

	private float lastDir = 1f;

	void Update () {
		if(Input.GetMouseButtonDown(0)){
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}

		if(Input.GetKeyDown(KeyCode.I)){
			invertYaxis = -invertYaxis;
		}

		// The ray starts 0.2 behind the pivot and runs backwards at most the full camera distance;
		// with a distance of 10 and a hit at 4, cap becomes 0.4.
		if(Physics.Raycast(transform.position-.2f*transform.forward, -transform.forward, out hit, baseCameraDistance, collisionLayers)){
			cap = hit.distance / baseCameraDistance;
			Debug.Log("camera obstacle: " + hit.collider.name);
		}else{
			cap = 1f;
		}

		// Lerping by reactivity*deltaTime eases toward the mouse input, so rotation carries on
		// briefly after the mouse stops.
		accelerationX = Mathf.Lerp(accelerationX, speedX * speedMultiplier * Input.GetAxis ("Mouse X"), reactivity * Time.deltaTime);
		accelerationY = Mathf.Lerp(accelerationY, speedY * invertYaxis * speedMultiplier * Input.GetAxis ("Mouse Y"), reactivity * Time.deltaTime);


		// Remembers which way the player last swept horizontally, so the idle pan in LateUpdate
		// turns the same way.
		if(Mathf.Abs(Input.GetAxis("Mouse X")) > .05f){
			lastDir = Mathf.Sign(Input.GetAxis ("Mouse X"));
		}

		if(!verticalAxisOnly){
			transform.Rotate (Vector3.up * accelerationX, Space.World);
		}

		// Pitch is applied only while forward stays more than highLimit degrees from straight down
		// or more than lowLimit degrees from straight up.
		if(accelerationY > 0 && Vector3.Angle(transform.forward, -Vector3.up) > highLimit) {
			transform.Rotate (Vector3.right * accelerationY, Space.Self);
		} else if(accelerationY < 0 && Vector3.Angle(transform.forward, Vector3.up) > lowLimit) {
			transform.Rotate (Vector3.right * accelerationY, Space.Self);
		}


		if(Vector3.Angle(transform.forward, Vector3.up) < 90f){

			// When forward is within 90° of up, the distance shrinks with that angle, with a floor
			// of 0.3: at 45° the scale is 0.5 unless cap is smaller.
			transform.localScale = Vector3.one * endGameMultiplier * inForestMultiplier * Mathf.Min(Mathf.Max(Vector3.Angle(transform.forward, Vector3.up)/90f, .3f), cap);

		}else{
			transform.localScale = Vector3.one * cap * endGameMultiplier * inForestMultiplier;
		}

		if(Vector3.Angle(playerBody.forward, transform.forward) > 90){
			// Looking back against the body slows the drifter: an angle of 135° gives 0.75, and
			// 180° gives 0.5.
			drifterScript.cameraSpeedMultiplier = 1-(Vector3.Angle(playerBody.forward, transform.forward)-90)/180;
		}else{
			drifterScript.cameraSpeedMultiplier = 1;
		}


	}

	void LateUpdate(){
		if(trackPlayerPos_centralized.timeIdle > .1f){
			// Pan speed only starts rising after timeBeforePan seconds of idleness.
			if(timerPan < timeBeforePan){
				timerPan += Time.deltaTime;
			}
			if(Input.GetAxis ("Mouse X") == 0 && Input.GetAxis ("Mouse Y") == 0){
				if(timerPan >= timeBeforePan){
					// The speed rises by 0.5 °/s each second, so reaching the default 20 °/s takes
					// 40 seconds.
					if(actualSpeedPan < speedPan){
						actualSpeedPan += .5f*Time.deltaTime;
					}
				}
			}else{
				actualSpeedPan = Mathf.Lerp(actualSpeedPan, 0f, Time.deltaTime*3f);
			}
			
			transform.Rotate (Vector3.up * actualSpeedPan * lastDir * Time.deltaTime, Space.World);
		}else{
			// Any activity clears both values, so the next idle period starts again from the wait.
			if(timerPan !=0){timerPan = 0;}
			if(actualSpeedPan != 0){actualSpeedPan = 0;}
		}
	}
	private float actualSpeedPan;
	private float timerPan;

	public float speedPan = 20f;
	public float timeBeforePan = 3f;
}
