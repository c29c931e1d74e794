/*
 * Toggles a free-flying camera together with the trackRotationOther camera. Each toggle calls
 * changetarget on every hideChildParticlesIfPlayerAway and hideWhenFarAway component. While
 * enabled, keys build a target velocity each frame that the actual movement eases toward, and the
 * rotation eases toward Camera.main's rotation.
 */
using UnityEngine;

public class flyCam : MonoBehaviour {
    /// <summary>
    /// Static flag that mirrors whether the fly camera is on, readable without a reference to this
    /// component.
    /// </summary>
    public static bool active = false;
    private Transform targetRot;
    private Camera cam;
    private Camera cam2;
    
    //movement
    public float speedFwd = 10;
    public float speedStrafe = 6;
    public float reactivity = 4;
    private Vector3 move = Vector3.zero;
    private Vector3 actualMove = Vector3.zero;
    private float changeSpeed = 1;
    
    //rotation
    public float reactivityRot = 4;
    private Vector2 rot = Vector2.zero;
    private Vector2 actualRot = Vector2.zero;
    // Use this for initialization
    void Start () {
        cam = GetComponent<Camera>();
        cam2 = FindObjectOfType<trackRotationOther>().GetComponent<Camera>();
        targetRot = Camera.main.transform;
        cam.enabled = false;
        cam2.enabled = false;
        // Both cameras start disabled, so active starts false.
        active = cam.enabled;
    }
    
    // Update is called once per frame
    void Update () {

        // This fires on the frame the second of Backspace and F goes down while the other is held,
        // in either order.
        if ((Input.GetKey(KeyCode.Backspace) && Input.GetKeyDown(KeyCode.F) || (Input.GetKeyDown(KeyCode.Backspace) && Input.GetKey(KeyCode.F)))) {
            cam.enabled = !cam.enabled;
            cam2.enabled = cam.enabled;
            active = cam.enabled;
            foreach (hideChildParticlesIfPlayerAway t in FindObjectsOfType<hideChildParticlesIfPlayerAway>()) {
                t.changetarget();
            }
            foreach (hideWhenFarAway r in FindObjectsOfType<hideWhenFarAway>()) {
                r.changetarget();
            }
        }

        if (cam.enabled) {


            if (Input.GetKeyDown("p")) {
                // P and O change a speed multiplier in steps of 0.1. O stops at 0, which halts all
                // movement.
                changeSpeed += 0.1f;
            } else if (Input.GetKeyDown("o")) {
                changeSpeed = Mathf.Max(0, changeSpeed - 0.1f);
            }

            if (Input.GetKeyDown("u")) {
                reactivity += 0.05f;
            } 
            if (Input.GetKeyDown("i")) {
                reactivity = Mathf.Max(0, reactivity - 0.05f);
            }

            computeMove();
            // With reactivity 4 at 60 fps, the velocity closes about 6.7% of the remaining gap
            // each frame.
            actualMove = Vector3.Lerp(actualMove, move, reactivity * Time.deltaTime);
            transform.Translate(actualMove * Time.deltaTime, Space.World);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRot.rotation, reactivityRot * Time.deltaTime);

        }
        
	}

    

    private void computeMove() {
        // move is rebuilt every frame, so opposing keys cancel out. A and D use the camera's right
        // axis and W and S its forward axis. Q moves up along world up and E down, both at strafe
        // speed.
        move = Vector3.zero;
        if (Input.GetKey("a")) {
            move += -transform.right * speedStrafe * changeSpeed;
        }
        if (Input.GetKey("d")) {
            move += transform.right * speedStrafe * changeSpeed;
        }
        if (Input.GetKey("w")) {
            move += transform.forward * speedFwd * changeSpeed;
        }
        if (Input.GetKey("s")) {
            move += -transform.forward * speedFwd * changeSpeed;
        }
        if (Input.GetKey("e")) {
            move += -Vector3.up * speedStrafe * changeSpeed;
        }
        if (Input.GetKey("q")) {
            move += Vector3.up * speedStrafe * changeSpeed;
        }
    }






}
