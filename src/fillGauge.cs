/*
 * Runs a gauge that fills over lengthFill seconds once the player comes within triggerDistance
 * while the child particle renderer is visible. The fill shows through the material's _Cutoff,
 * which falls from 1 toward 0. A full gauge makes the animControl character and the
 * character_pathfinder's stickTo lie down at this object's position. Walking out of range resets
 * everything.
 */
using UnityEngine;

public class fillGauge : MonoBehaviour {
    private ParticleSystemRenderer rend;
    private float lengthFill = 5;
    private float fillAmount;
    public float triggerDistance = 1;
    private bool filling;
    private bool activated;
    private Transform player;
	// Use this for initialization
	void Start () {
        rend = transform.GetChild(0).GetComponent<ParticleSystemRenderer>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
	}

    public void startFill() {
        filling = true;
    }

	// Update is called once per frame
	void Update () {

        

        // The !filling check starts the child particle system only once per approach.
        if (Vector3.Distance(player.position, transform.position) < triggerDistance && rend.isVisible && !filling) {
            filling = true;
            transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        } else if (Vector3.Distance(player.position, transform.position) > triggerDistance && filling) {
            filling = false;
            activated = false;
            transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
            transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Clear();
            transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Stop();
            fillAmount = 0;
            // Cutoff is kept at 0.01 or more. With fillAmount 0 it is 1, which shows an empty
            // gauge.
            rend.material.SetFloat("_Cutoff", Mathf.Max(0.01f, 1-fillAmount));
        }

        if (filling && rend.isVisible) {
            if (fillAmount < 1) {
                if (Input.GetMouseButton(1) || Input.GetMouseButton(0)) {
                    // A mouse click cancels the fill. Because filling is now false, the proximity
                    // check above restarts it on the next frame if the player is still in range.
                    filling = false;
                    activated = false;
                    fillAmount = 0;
                    rend.material.SetFloat("_Cutoff", Mathf.Max(0.01f, 1-fillAmount));
                } else {
                    // Each frame adds deltaTime/5, so after 2.5 seconds fillAmount is 0.5 and
                    // cutoff is 0.5.
                    fillAmount += Time.deltaTime / lengthFill;
                    rend.material.SetFloat("_Cutoff", Mathf.Max(0.01f, 1-fillAmount));
                }
                
            } else {
                // activated makes the lie-down calls fire once per full gauge. Only the reset
                // paths clear it.
                if (!activated) {
                    fillAmount = 1;
                    rend.material.SetFloat("_Cutoff", Mathf.Max(0.01f, 1-fillAmount));

                    FindObjectOfType<animControl>().lieDown();
                    GameObject.Find("character_pathfinder").GetComponent<stickTo>().lieDown(transform.position);
                    activated = true;
                }

                
            } 
        }
    }
}
