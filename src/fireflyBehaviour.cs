/*
 * Each firefly drifts toward a point 0.6 above the player while spinning and pulsing in scale.
 * When its genericChillDetector reports isHidden, freakOut takes over. freakOut may keep following
 * for a time that scales with how long it has already followed. It then flies back to its initial
 * local position along an arc, disables its trail and resets the follow timer. During homing, and
 * while wasHidden is set, FixedUpdate only re-enables the trail once isHidden clears.
 */
using UnityEngine;
using System.Collections;

public class fireflyBehaviour : MonoBehaviour {
    private Vector3 iniScale;
    private Vector3 iniLocalPos;
    public float speedMove = 20;
    public float freqChangeDirection = 1;
    public float wobble = 1;
    private bool wasHidden;
    private genericChillDetector chillDetector;
    private Transform player;
    private float timerFollowed;
    public float timeFollow = 10;
    private bool isHomeing;
    // Use this for initialization
    void Start () {
        iniScale = Vector3.one * 0.45f;
        iniLocalPos = new Vector3(0, 0.5f, 0);
        transform.localPosition = new Vector3(0, 0.5f, 0);
        // This is a position-based cull, so the same spot always gives the same result. Remainders
        // 4 and 5 of floor(|10z - 10x + 10y|) mod 6 destroy the firefly, about a third of
        // positions. For example, position (0, 0, 0.5) gives 5 and is removed.
        if (Mathf.Floor(Mathf.Abs(10 * transform.position.z - 10 * transform.position.x + 10 * transform.position.y)) % 6 > 3) {
            Destroy(gameObject);
        }
        player = FindObjectOfType<animControl>().transform;
        chillDetector = GetComponent<genericChillDetector>();
        // Speed and turning frequency vary by up to ±30% per firefly, so speedMove 20 becomes a
        // value from 14 to 26.
        speedMove += Random.Range(-0.3f * speedMove, 0.3f * speedMove);
        freqChangeDirection += Random.Range(-0.3f * freqChangeDirection, 0.3f * freqChangeDirection);
        transform.Rotate(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        
        if (!wasHidden && !isHomeing) {
            if (chillDetector.isHidden) {
                wasHidden = true;
                StartCoroutine("freakOut");
                
            } else {
                // The 0.5*sin+1 multiplier ranges from 0.5 to 1.5, so each step turns between half
                // and one and a half times speedMove degrees.
                transform.Rotate(transform.up * (0.5f * Mathf.Sin(Time.time * freqChangeDirection * 1.5f) + 1) * speedMove, Space.World);
                transform.Rotate(transform.right * (0.5f * Mathf.Cos(Time.time * freqChangeDirection * 1.5f) + 1) * speedMove, Space.World);
                transform.localScale = iniScale * (0.2f * Mathf.Sin(Time.time * wobble) + 1);
                transform.position = Vector3.Lerp(transform.position, player.position + Vector3.up * 0.6f, Time.deltaTime * 0.5f);
                // timerFollowed grows only while following freely. freakOut reads it to decide
                // whether to keep following, then zeroes it.
                timerFollowed += Time.deltaTime;    
            }
        } else {
            if (!chillDetector.isHidden) {
                wasHidden = false;
                transform.GetChild(0).GetComponent<TrailRenderer>().enabled = true;
            } 
        }
	}

    private IEnumerator freakOut() {
        isHomeing = true;
        float temp = Time.time;
        // Following continues only after more than 15 seconds of following, for
        // timeFollow*0.1*timerFollowed seconds. For example, 10*0.1*20 gives 20 seconds.
        if (timerFollowed > 15) {
            float followFor = timeFollow * 0.1f * timerFollowed;
            while (Time.time-temp < followFor) {
                transform.Rotate(transform.up * (0.5f * Mathf.Sin(Time.time * freqChangeDirection * 1.5f) + 1) * speedMove, Space.World);
                transform.Rotate(transform.right * (0.5f * Mathf.Cos(Time.time * freqChangeDirection * 1.5f) + 1) * speedMove, Space.World);
                transform.localScale = iniScale * (0.2f * Mathf.Sin(Time.time * wobble) + 1);
                transform.position = Vector3.Lerp(transform.position, player.position + Vector3.up * 0.6f, Time.deltaTime * 0.5f);
                yield return null;
            }
        }
        
        float iniDist = Vector3.Distance(transform.localPosition, iniLocalPos);
        Vector3 lastPos = transform.localPosition;
        // The return takes at least 5 seconds, and longer only for local distances above 10. A
        // distance of 14 gives 7 seconds.
        float timeBack = Mathf.Max(0.5f * iniDist, 5f);
        temp = Time.time;
        while (Time.time-temp < timeBack) {
            transform.Rotate(transform.up * (0.5f * Mathf.Sin(Time.time * freqChangeDirection * 1.5f) + 1) * speedMove, Space.World);
            transform.Rotate(transform.right * (0.5f * Mathf.Cos(Time.time * freqChangeDirection * 1.5f) + 1) * speedMove, Space.World);
            transform.localScale = iniScale * (0.1f * Mathf.Sin(Time.time * wobble) + 1);
            transform.localPosition = Vector3.Lerp(lastPos, iniLocalPos, smoothStep((Time.time-temp)/timeBack));
            // localPosition is reassigned every frame, so this lift does not accumulate. Its
            // 1.5*sin(s*3.14) is zero at both ends and peaks mid-way, which produces an arc.
            transform.position +=Vector3.up * 1.5f * Mathf.Sin(smoothStep((Time.time-temp)/timeBack)*3.14f);
            yield return null;
        }
        yield return new WaitForSeconds(1.5f);
        transform.GetChild(0).GetComponent<TrailRenderer>().enabled = false;
        timerFollowed = 0;
        isHomeing = false;
    }

    /// <summary>
    /// Cubic ease 3t²-2t³ over 0..1. It keeps 0, 0.5 and 1 fixed and flattens the slope at both
    /// ends.
    /// </summary>
    private float smoothStep(float t) {
        t = t*t * (3 - 2*t);
        return t;
    }
}
