/*
 * A worm wanders within a sphere around its home point once HSController.isDoneGenerating is set.
 * Its child is hidden while the player is more than 10 from home. Within 6, an idle player draws
 * the worm, which aims at them and grows. When the player moves again, a one-second buffer
 * follows, during which the worm spins. It then wanders to points no lower than the player, and
 * speeds up and enlarges within 3 of them.
 */
using UnityEngine;
using System.Collections;

public class forestWormBehaviour : MonoBehaviour {
    private Vector3 dir = Vector3.forward;
    public float speed = 1;
    private Vector3 nextTarget;
    private Vector3 iniPos;
    private float actualSpeed = 1;
    private bool isAiming;
    public bool drifting;
    /// <summary>
    /// Tracks the child's visibility so SetActive is called only when the state changes.
    /// </summary>
    private bool active = true;
    /// <summary>
    /// False for one second after aiming ends. waitForBuffer sets it back.
    /// </summary>
    private bool bufferOK = true;
    // Use this for initialization
    void Start() {
        iniPos = transform.position;
        nextTarget = iniPos + Random.insideUnitSphere * 2f;
    }

    // Update is called once per frame
    void Update() {
        if (HSController.isDoneGenerating) {
            // Distance is measured from the home point, not from the worm's current position.
            if (Vector3.Distance(iniPos, trackPlayerPos_centralized.pos) > 10) {
                if (active) {
                    transform.GetChild(0).gameObject.SetActive(false);
                    active = false;
                }
            } else {
                if (!active) {
                    active = true;
                    transform.GetChild(0).gameObject.SetActive(true);
                }
                if (Vector3.Distance(iniPos, trackPlayerPos_centralized.pos) < 6) {
                    if (trackPlayerPos_centralized.timeIdle > 1) {
                        // The target is set once when aiming begins, 0.5 above the player's
                        // position at that moment, and is not updated while aiming.
                        if (!isAiming && bufferOK) {
                            isAiming = true;
                            nextTarget = trackPlayerPos_centralized.pos + Vector3.up * 0.5f;
                        }
                        actualSpeed = Mathf.Lerp(actualSpeed, speed * 1.5f, Time.deltaTime);
                        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 1.5f, Time.deltaTime);
                    } else {
                        if (isAiming) {
                            isAiming = false;
                            bufferOK = false;
                            StartCoroutine("waitForBuffer");
                        }
                        // A target within 1.5 of the player is replaced by a point within 1.7 of
                        // home. If it is below the player, its height is raised. For example,
                        // player y=1 and target y=0.4 gives a new y between 1 and 3.
                        if (Vector3.Distance(nextTarget, trackPlayerPos_centralized.pos) < 1.5f) {
                            nextTarget = iniPos + Random.insideUnitSphere * 1.7f;
                            if (nextTarget.y < trackPlayerPos_centralized.pos.y) {
                                nextTarget.y = trackPlayerPos_centralized.pos.y + Random.Range(0f, 2f);
                            }
                        }

                        if (Vector3.Distance(transform.position, trackPlayerPos_centralized.pos) < 3) {
                            // The factor 10*deltaTime makes the speed ramp up close to the player
                            // ten times faster than elsewhere.
                            actualSpeed = Mathf.Lerp(actualSpeed, speed * 2, 10 * Time.deltaTime);
                            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 5, Time.deltaTime);
                        } else {
                            actualSpeed = Mathf.Lerp(actualSpeed, speed, Time.deltaTime);
                            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime);
                        }

                    }

                } else {
                    actualSpeed = Mathf.Lerp(actualSpeed, speed, Time.deltaTime);
                    transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime);
                }
            }

            if (isAiming) {
                // All three branches steer the same way, easing the direction toward the target
                // and renormalizing. Only the buffer branch also spins the worm by the camera's
                // forward scaled by 60*deltaTime.
                dir = Vector3.Lerp(dir, nextTarget - transform.position, Time.deltaTime * 10f).normalized;
            } else {
                if (bufferOK) {
                    dir = Vector3.Lerp(dir, nextTarget - transform.position, Time.deltaTime * 10f).normalized;
                } else {
                    dir = Vector3.Lerp(dir, nextTarget - transform.position, Time.deltaTime * 10f).normalized;
                    transform.Rotate(Camera.main.transform.forward * Time.deltaTime * 60, Space.Self);
                    Debug.Log("panic!!!");
                }
            }


            transform.Translate(dir * actualSpeed * Time.deltaTime);

            // A new wander target is picked when within 0.2 and not aiming. With drifting set,
            // home moves to the current position, so the wander area travels with the worm.
            if (Vector3.Distance(nextTarget, transform.position) < 0.2f && !isAiming) {
                if (drifting) iniPos = transform.position;
                nextTarget = iniPos + Random.insideUnitSphere * 1.6f;
                if (nextTarget.y < trackPlayerPos_centralized.pos.y) {
                    nextTarget.y = trackPlayerPos_centralized.pos.y + Random.Range(0f, 2f);
                }
            }
        }
    }

    IEnumerator waitForBuffer() {
        yield return new WaitForSeconds(1);
        bufferOK = true;
    }
}
