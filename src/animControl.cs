/*
 * Drives the player character's animator, sounds and two endings from per-frame input and
 * collision detectors. While isDead is set and nothing has been accepted, Update does nothing;
 * wakeUp clears isDead. From then on Update tracks horizontal speed, switches between walking,
 * sitting and a surrender offer after long idling, and blends a squeeze value from the hand and
 * head detectors. Pressing Enter twice while the offer stands runs startAccepting and then accept,
 * whose coroutine plays the timed worm, helmet, parasite and forest sequence. die is the other
 * ending; it is ignored once accepted and fades to the end screen after a delay.
 */
using UnityEngine;
using System.Collections;

public class animControl : MonoBehaviour
{
    float speed;
    Vector3 lastPos;
    public float timeIdleBeforeSit = 5.0f;
    public float timerIdleBeforeCanAccept = 13.0f;
    Animator anim;
    float timerIdle = 0.0f;
    /// <summary>
    /// True while the surrender offer is open; Enter has an effect only while it is set.
    /// </summary>
    bool canAccept;

    public float smoothing = 2.0f;

    dynamicBustTorque bustScript;
    FirstPersonDrifter drifterScript;

    /// <summary>
    /// Starts true so Update ignores input until wakeUp runs.
    /// </summary>
    bool isDead=true;

    bool isSitting;

    public handDetector[] squeezeDetectors;
    public handDetector headBumpDetector;

    public Transform forestPrefab;


    bool isAccepting;
    bool hasAccepted;
    bool hasExploded;

    public bool struggle;
    stickTo camPosScript;

    public growParasite[] growingParasites;
    public Transform blowParticleParent;

    public Transform endWormPrefab;

    rotateWithMouse rotScript;

    public AudioClip[] footSteps;

    public AudioClip standUp;
    public AudioClip sitDown;
    public AudioClip removeHelmet;
    public AudioClip helmetAlarm;

    AudioSource FX;

    /// <summary>
    /// Cleared for 1.5 seconds by waitForBuffer after the first Enter press, so repeated presses
    /// cannot jump straight from startAccepting to accept.
    /// </summary>
    bool bufferOff=true;


    void Start()
    {
        FX = GetComponent<AudioSource>();
        rotScript = FindObjectOfType<rotateWithMouse>();
        anim = GetComponent<Animator>();
        lastPos=transform.position;
        bustScript=FindObjectOfType<dynamicBustTorque>();
        drifterScript = FindObjectOfType<FirstPersonDrifter>();
        camPosScript=GameObject.Find("camera anchor").GetComponent<stickTo>();

        // Picks one of five evenly spaced values; e.g. a roll of 2.6 rounds to 3 and gives 0.75,
        // while rolls near 0 or 4 give 0 or 1.
        anim.SetFloat("randomFloat",0.25f*Mathf.Round(Random.Range(0.0f,4.0f)));
     
        bustScript.isEnabled=false;

        
    }



    void Update()
    {

        if (!isDead && !hasAccepted)
        {

            // Only x and z movement counts, so falling or climbing does not raise walk speed; e.g.
            // 0.1 units in a 0.02 s frame gives a sample of 5.
            float currentSpeed = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(lastPos.x, lastPos.z)) / Time.deltaTime;
            lastPos = transform.position;
            // With smoothing 2 the speed moves halfway toward the new sample each frame, e.g. 0,
            // then 2, then 3 for a steady sample of 4.
            speed = Mathf.Lerp(speed, currentSpeed, 1.0f / smoothing);

            anim.SetFloat("speed", speed);

            // Any mouse button or auto-walk counts as activity: it stands the character up, clears
            // idle time and closes a pending or open surrender offer.
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || FirstPersonDrifter.autoWalk)
            {
                if (isSitting)
                {
                    isSitting = false;
                    playStandUp();
                }

                anim.SetBool("sit", false);
                anim.SetBool("lieDown", false);
                bustScript.isEnabled = true;
                timerIdle = 0.0f;

                // Undo startAccepting: release the slow head reset, leave the accept pose and
                // return the camera.
                if (isAccepting)
                {
                    isAccepting = false;
                    FindObjectOfType<headLookAt>().slowReset = false;
                    anim.SetBool("accept", false);

                    camPosScript.reset();

                    FindObjectOfType<surrenderParticle>().disappear();
                }

                if (canAccept)
                {
                    canAccept = false;

                    FindObjectOfType<surrenderParticle>().disappear();
                }
            }
            else
            {
                // Idle time only grows without input; with the defaults the character sits after 5
                // s and the surrender offer opens after 13 s.
                timerIdle += Time.deltaTime;

                if (timerIdle > timeIdleBeforeSit && !isSitting)
                {
                    anim.SetBool("sit", true);
                    bustScript.isEnabled = false;

                    isSitting = true;
                    playSitDown();
                }

                // The offer also needs the player to have moved a bit and no struggle in progress;
                // the canAccept check keeps appear from repeating every frame.
                if(timerIdle > timerIdleBeforeCanAccept && !canAccept && trackPlayerPos_centralized.hasMovedABit && !struggle)
                {
                    canAccept = true;

                    FindObjectOfType<surrenderParticle>().appear();
                    FindObjectOfType<musicManager>().hasWaitedMaybe();
                    
                }
            }

            // Struggle overrides the detectors: squeeze eases to -1, the animator slows toward 0.4
            // and layer 1 fades in; die restores speed and layer weight.
            if (struggle)
            {
                
                anim.SetFloat("squeeze", Mathf.Lerp(anim.GetFloat("squeeze"), -1.0f, 1.5f * Time.deltaTime));

                anim.speed = Mathf.Lerp(anim.speed, 0.4f, Time.deltaTime * 5.0f);

                drifterScript.squeezeMultiplier =0.3f;
                bustScript.isEnabled = false;

                anim.SetLayerWeight(1, Mathf.Lerp(anim.GetLayerWeight(1), 1.0f, 5.0f * Time.deltaTime));

            }
            else
            {
                // A head bump takes priority over hand squeezes and pushes squeeze toward -2; both
                // contact branches set the drifter's squeeze multiplier to 0.5.
                if (headBumpDetector.isColliding)
                {
                    anim.SetFloat("squeeze", Mathf.Lerp(anim.GetFloat("squeeze"), -2.0f, 10.0f * Time.deltaTime));
                    drifterScript.squeezeMultiplier = 0.5f;
                }
                else
                {
                    // Both detectors must collide at once for a squeeze; otherwise the value
                    // relaxes back to 0 at rate 4 instead of 10.
                    if (squeezeDetectors[0].isColliding && squeezeDetectors[1].isColliding)
                    {
                        anim.SetFloat("squeeze", Mathf.Lerp(anim.GetFloat("squeeze"), 1.0f, 10.0f * Time.deltaTime));
                        drifterScript.squeezeMultiplier = 0.5f;
                    }
                    else
                    {
                        drifterScript.squeezeMultiplier = 1.0f;
                        anim.SetFloat("squeeze", Mathf.Lerp(anim.GetFloat("squeeze"), 0.0f, 4.0f * Time.deltaTime));
                    }
                }

                
                
            }






            // The first press while the offer is open calls startAccepting; a second press after
            // the 1.5 s buffer, with isAccepting still set, commits through accept.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if (!struggle)
                {
                    if (canAccept)
                    {
                        if (bufferOff)
                        {
                            if (isAccepting)
                            {
                                accept();
                            }
                            else
                            {
                                startAccepting();
                                bufferOff = false;
                                StartCoroutine("waitForBuffer");
                            }
                        }
                    }
                }
            }
        }
        else if (hasAccepted)
        {
        
            // After accepting, the mouse rotation multiplier eases to 0.8, then to 1.3 once the
            // explosion step has set hasExploded.
            if (!hasExploded)
            {
                rotScript.endGameMultiplier = Mathf.Lerp(rotScript.endGameMultiplier, 0.8f, 4.0f * Time.deltaTime);
            }
            else
            {
                rotScript.endGameMultiplier = Mathf.Lerp(rotScript.endGameMultiplier, 1.3f, 4.0f * Time.deltaTime);
            }
        }
    }


    /// <summary>
    /// Ends the initial dead state so Update starts handling input, and points the head at the
    /// scene's look-at target.
    /// </summary>
    public void wakeUp()
    {
        bustScript.isEnabled = true;
        isDead = false;

        FindObjectOfType<musicManager>().isDead = false;


        transform.GetComponentInChildren<headLookAt>().target = GameObject.Find("HEADLOOKAT_TARGET").transform;
        transform.GetComponentInChildren<headLookAt>().resetRot();

    }

    public void unFreeze()
    {
        FindObjectOfType<FirstPersonDrifter>().freeze = false;
    }

    public void lieDown()
    {
        anim.SetBool("lieDown", true);
        anim.SetTrigger("lieDown 0");
        bustScript.isEnabled = false;

    }


    void playFootstep()
    {
        // Random.Range with integer bounds excludes the upper bound, so any index from 0 to
        // Length-1 can be picked.
        FX.PlayOneShot(footSteps[Random.Range(0, footSteps.Length)]);
    }

    void playStandUp()
    {
        FX.PlayOneShot(standUp);
    }

    void playSitDown()
    {
        FX.PlayOneShot(sitDown);
    }

    void playRemoveHelmet()
    {
        FX.PlayOneShot(removeHelmet);
    }

    /// <summary>
    /// Takes effect only before accepting, so the two endings never both run.
    /// </summary>
    public void die()
    {
       
        if (!hasAccepted)
        {
            // The corpse position is rounded to whole units, e.g. (3.6, 0.2, -1.4) becomes (4, 0,
            // -1), before it goes to addCorpse.
            Vector3 corpsePos = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
            FindObjectOfType<HSController>().addCorpse(corpsePos);

            FindObjectOfType<headLookAt>().slowReset = true;
            FindObjectOfType<zoomOnChara>().isZooming = true;
            camPosScript.moveTo(GameObject.Find("endCamPosition").transform);

        
            // Undo struggle's slowed animator and layer blend so the death animation plays at
            // normal speed.
            anim.speed = 1.0f;
            struggle = false;

            isDead = true;
            anim.SetLayerWeight(1, 0.0f);

            bustScript.isEnabled = false;
            anim.SetTrigger("death");

            GameObject.Find("VanillaPlayer").SetActive(false);
            transform.parent.GetComponent<rotateTowards>().enabled = false;
            FindObjectOfType<headLookAt>().enabled = false;


            StartCoroutine("blackFadeDeath");
        }
        
    }

    /// <summary>
    /// Gives the death animation and camera move 11 seconds before the end-screen particles and the
    /// fade start.
    /// </summary>
    IEnumerator blackFadeDeath()
    {
        yield return new WaitForSeconds(11.0f);


        FindObjectOfType<endScreenParticles>().trigger(3);
        GameObject.Find("ending fade").GetComponent<ParticleSystem>().Play();
        GameObject.Find("ending fade").GetComponent<pauseParticlesAfterTime>().Start();
        

        
    }

    /// <summary>
    /// Opens the confirmation step: shows the are-you-sure particle, poses and frames the
    /// character, and briefly closes canAccept.
    /// </summary>
    public void startAccepting()
    {
        FindObjectOfType<surrenderParticle>().areYouSure();

        isAccepting = true;
        bustScript.isEnabled = false;
        anim.SetBool("accept", true);

        camPosScript.moveTo(GameObject.Find("endCamPosition").transform);
        FindObjectOfType<headLookAt>().slowReset=true;

        canAccept = false;

        // canAccept returns after 0.5 s, before bufferOff does at 1.5 s, so the confirming press
        // is held back by the buffer.
        StartCoroutine("acceptAgainLater");
    }

    IEnumerator acceptAgainLater()
    {
        yield return new WaitForSeconds(.5f);
        canAccept = true;
    }

    /// <summary>
    /// Commits the ending: hasAccepted stops Update's normal branch, the look rotation is limited,
    /// hand detector sphere colliders are disabled so squeezes stop, and the timed sequence starts.
    /// </summary>
    public void accept()
    {
     
        FindObjectOfType<surrenderParticle>().disappear();
      



        FindObjectOfType<headLookAt>().enabled = false;

        rotScript.lowLimit = 85.0f;

        hasAccepted = true;

        anim.SetBool("accept", false);
        isAccepting = false;

        GameObject.Find("VanillaPlayer").SetActive(false);

        FindObjectOfType<air>().accept();

        foreach(handDetector dect in FindObjectsOfType<handDetector>())
        {
            if (dect.GetComponent<SphereCollider>())
            {
                dect.GetComponent<SphereCollider>().enabled = false;
            }
        }

        transform.parent.GetComponent<rotateTowards>().enabled = false;

        StartCoroutine("acceptCoroutine");
    }


    /// <summary>
    /// Each single-frame yield separates one step from the next: the footstep upload, the zoom
    /// start, then the first worms, helmet sound and particles.
    /// </summary>
    IEnumerator acceptCoroutine()
    {
        FindObjectOfType<recordFootstepsPositions>().uploadFootsteps();

        yield return null;
        FindObjectOfType<zoomOnChara>().isZooming = true;

        yield return null;
        

        // Each worm starts within 0.2 units of the character, turned to a random heading about the
        // vertical axis.
        Instantiate(endWormPrefab, transform.position + Random.insideUnitSphere*0.2f, Quaternion.identity * Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.up));
        Instantiate(endWormPrefab, transform.position + Random.insideUnitSphere * 0.2f, Quaternion.identity * Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.up));
        Instantiate(endWormPrefab, transform.position + Random.insideUnitSphere * 0.2f, Quaternion.identity * Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.up));


        playRemoveHelmet();

        GameObject.Find("alertParticle").GetComponent<ParticleSystem>().Play();

        foreach (ParticleSystem part in blowParticleParent.GetComponentsInChildren<ParticleSystem>())
        {
            part.Play();
        }

        // Two more worms follow after 2 s; the accepted trigger and helmet hand-off come 2.5 s
        // after those.
        yield return new WaitForSeconds(2.0f);

        Instantiate(endWormPrefab, transform.position + Random.insideUnitSphere * 0.2f, Quaternion.identity * Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.up));
        Instantiate(endWormPrefab, transform.position + Random.insideUnitSphere * 0.2f, Quaternion.identity * Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.up));

        yield return new WaitForSeconds(2.5f);

        anim.SetTrigger("accepted");

        // Reparenting puts the helmet under the carrier object so it follows that object from here
        // on.
        GameObject.Find("helmetGO").transform.parent = GameObject.Find("HELMETCARRIER").transform;

        yield return new WaitForSeconds(0.3f);

        foreach (GameObject prtkl in GameObject.FindGameObjectsWithTag("parasiteParticle"))
        {
            prtkl.GetComponent<ParticleSystem>().enableEmission=true;
        }

        yield return new WaitForSeconds(0.5f);


        foreach (growParasite para in growingParasites)
        {
            para.grow();
        }

        // Music explodes 3 s after the parasites start growing, and the forest phase begins 3 s
        // after that.
        yield return new WaitForSeconds(3.0f);

        FindObjectOfType<musicManager>().explode();

        FindObjectOfType<randomBodyShape>().noise = true;

        yield return new WaitForSeconds(3.0f);

        FindObjectOfType<musicManager>().isAForest = true;

        hasExploded = true;

        FindObjectOfType<wormBehaviour>().die();
        GameObject.Find("KBOOM").transform.parent = null;
        GameObject.Find("KBOOM").GetComponent<ParticleSystem>().Play();

        // The spawn point is taken before the character moves 15 units down its own down axis, so
        // the forest appears where the character stood.
        Vector3 forestSpawnPos = transform.position;

        transform.Translate(-Vector3.up * 15.0f);

        FindObjectOfType<randomBodyShape>().noise = false;

        // Grass patches burst one at a time, 0.2 s apart, so the forest appears later the more
        // patches the scene has.
        foreach (hideGrassRound burst in FindObjectsOfType<hideGrassRound>())
        {
            burst.burst();
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.3f);

        Transform newForest = Instantiate(forestPrefab, forestSpawnPos, Quaternion.identity) as Transform;

        Debug.Log("forest instantiated");

        foreach (growParasite para in growingParasites)
        {
            para.shrink();
        }

        FindObjectOfType<endScreenParticles>().trigger(20);

    }

    /// <summary>
    /// Detaches the helmet and hands it to physics, enabling its collider and making its rigidbody
    /// non-kinematic, then calls SlowDown on the helmet slow-down component.
    /// </summary>
    void releaseHelmet()
    {
        Transform releasedHelmet = GameObject.Find("helmetGO").transform;

        releasedHelmet.parent = null;

        releasedHelmet.GetComponent<SphereCollider>().enabled = true;
        releasedHelmet.GetComponent<Rigidbody>().isKinematic = false;

        FindObjectOfType<helmetSlowDown>().SlowDown();

     

    }

    void growBulge()
    {
        StartCoroutine("growBulges");
    }

    /// <summary>
    /// Fires each tagged bulge's grow trigger with a random 0.1 to 0.7 s gap between them.
    /// </summary>
    IEnumerator growBulges()
    {
        foreach (GameObject bulge in GameObject.FindGameObjectsWithTag("parasiteBulge"))
        {
            bulge.GetComponent<Animator>().SetTrigger("grow");

            yield return new WaitForSeconds(Random.Range(0.1f, 0.7f));
        }
    }

    IEnumerator waitForBuffer()
    {
        yield return new WaitForSeconds(1.5f);
        bufferOff = true;
    }

}
