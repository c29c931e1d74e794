/*
 * Drives all music and ambience from flags that other scripts set. Start creates every AudioSource
 * on this object at runtime, so any source assigned to these fields in the Inspector is replaced.
 * Update picks one of four modes each frame: alive in the desert, alive in a forest (isInForest or
 * isAForest), loading (intro), or dead. In each mode it eases every source's volume toward that
 * mode's target and starts or stops clips on transitions. The public methods are one-shot triggers
 * that run coroutines; walkingTruSrc must be assigned in the Inspector because only its volume is
 * driven here.
 */
using UnityEngine;
using System.Collections;

public class musicManager : MonoBehaviour
{
    public AudioSource desertMusic;
    public AudioSource forestMusic;
    public AudioSource forestMusicAdditional;
    public AudioSource SFX;
    public AudioSource windFX;
    public AudioClip desertIntro;
    public AudioClip desertLoop;
    public AudioClip forestIntro1;
    public AudioClip forestLoop1;
    public AudioClip forestLoop1Drums;
    public AudioClip forestIntro2;
    public AudioClip forestLoop2;
    public AudioClip forestLoop2Drums;
    public AudioClip wind;
    public AudioClip explosion;
    public AudioClip[] flowerAppear;

    private AudioClip currentForestLoop;
    private AudioClip currentForestIntro;
    private AudioClip currentForestAdd;

    private AudioSource loadingMusic;
    private AudioSource loadingSFX;
    private AudioSource loadingAlarm;
    public AudioClip loadingLoop;
    public AudioClip loadingAlarmClip;
    public AudioClip loadingComputer;
    public AudioClip endLoadSFX;

    /// <summary>
    /// Set once the desert intro has ended and desertMusic has been switched to the looping clip;
    /// it is never reset, so this swap happens only once.
    /// </summary>
    private bool hasPlayedIntro;
    /// <summary>
    /// Both flags are set from outside. When both are true, the isAForest branch runs, because the
    /// first branch requires !isAForest.
    /// </summary>
    public bool isInForest;
    public bool isAForest;
    /// <summary>
    /// Marks that forest clips were started for the current visit. It is cleared only after both
    /// forest sources fade below 0.02 outside a forest, so the next entry starts the clips afresh.
    /// </summary>
    private bool wasInForest;
    public bool intro;
    /// <summary>
    /// Starts true, so Update runs only the dead or loading branch and the walking timer is idle
    /// until another script clears it.
    /// </summary>
    public bool isDead = true;
    /// <summary>
    /// timeWalked sums seconds with a mouse button held; once it passes 5 seconds, the desert intro
    /// starts.
    /// </summary>
    private bool hasWalkedEnough;
    private float timeWalked = 0f;

    public float maxVol = 1f;
    /// <summary>
    /// 1 selects the first forest intro, loop and drum clips; any other value selects the second
    /// set.
    /// </summary>
    public int tune = 1;

    /// <summary>
    /// Set by waitAndStartPercu once forestMusic reaches 90% of its clip. While it is true, the
    /// isInForest branch raises the drum layer to maxVol and drops the main forest loop to 0.1.
    /// </summary>
    public bool waitedLongEnough = false;

	public AudioSource walkingTruSrc;

    // Use this for initialization
    void Start()
    {
        // Priorities follow Unity's rule that a lower number is kept first, so SFX (100) outranks
        // forest music (126) and the wind (140) is the first to be dropped when voices run out.
        desertMusic = gameObject.AddComponent<AudioSource>();
        desertMusic.loop = false;
        desertMusic.playOnAwake = false;
        desertMusic.volume = 0f;
        desertMusic.clip = desertIntro;
        desertMusic.priority = 127;

        forestMusic = gameObject.AddComponent<AudioSource>();
        forestMusic.loop = false;
        forestMusic.playOnAwake = false;
        forestMusic.volume = 0f;
        forestMusic.clip = forestIntro1;
        forestMusic.priority = 126;

        forestMusicAdditional = gameObject.AddComponent<AudioSource>();
        forestMusicAdditional.loop = false;
        forestMusicAdditional.playOnAwake = false;
        forestMusicAdditional.volume = 0.01f;
        forestMusicAdditional.clip = forestLoop1Drums;
        forestMusicAdditional.priority = 127;

        SFX = gameObject.AddComponent<AudioSource>();
        SFX.loop = false;
        SFX.volume = 1f;
        SFX.priority = 100;

        windFX = gameObject.AddComponent<AudioSource>();
        windFX.loop = true;
        windFX.volume = 0f;
        windFX.clip = wind;
        windFX.priority = 140;
        // The wind plays for the whole session; only its volume is faded in and out.
        windFX.Play();

        loadingMusic = gameObject.AddComponent<AudioSource>();
        loadingMusic.loop = true;
        loadingMusic.volume = 0f;
        loadingMusic.clip = loadingLoop;

        loadingSFX = gameObject.AddComponent<AudioSource>();
        loadingSFX.loop = true;
        loadingSFX.volume = 0f;
        loadingSFX.clip = loadingComputer;

        loadingAlarm = gameObject.AddComponent<AudioSource>();
        loadingAlarm.loop = true;
        loadingAlarm.volume = 0f;
        loadingAlarm.clip = loadingAlarmClip;

        // AudioListener.volume is global and mute drives it toward zero, so it is restored to 1
        // here.
        AudioListener.volume = 1f;
    }

    void Update()
    {
        //ini music
        if (!hasWalkedEnough && !isDead && !intro && (Input.GetMouseButton(0) || Input.GetMouseButton(1)))
        {
            timeWalked += Time.deltaTime;
            if (timeWalked > 5f)
            {
                hasWalkedEnough = true;
                desertMusic.loop = false;
                // desertMusic still holds desertIntro with looping off, so it plays once and its
                // end is caught below.
                desertMusic.Play();
            }
        }

        Debug.Log("forestadd " + forestMusicAdditional.isPlaying);

        if (!isDead)
        {
            //manage intro/loop
            if (!desertMusic.isPlaying && hasWalkedEnough && !hasPlayedIntro)
            {
                hasPlayedIntro = true;
                desertMusic.clip = desertLoop;
                desertMusic.loop = true;
                desertMusic.Play();
            }

            if (isInForest && !isAForest)
            {
                //forest sounds walking
                if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
                {
                    // Lerp with rate × deltaTime is an exponential ease: at 60 fps and rate 1.5,
                    // each frame closes about 2.5% of the remaining gap.
                    walkingTruSrc.volume = Mathf.Lerp(walkingTruSrc.volume, 1f, 1.5f * Time.deltaTime);
                }
                else
                {
                    walkingTruSrc.volume = Mathf.Lerp(walkingTruSrc.volume, 0f, 2.5f * Time.deltaTime);
                }

                if (!waitedLongEnough)
                {
                    desertMusic.volume = Mathf.Lerp(desertMusic.volume, 0f, 0.3f * Time.deltaTime);
                    forestMusicAdditional.volume = Mathf.Lerp(forestMusicAdditional.volume, 0f, 0.3f * Time.deltaTime);
                    forestMusic.volume = Mathf.Lerp(forestMusic.volume, maxVol, 0.2f * Time.deltaTime);
                }
                else
                {
                    desertMusic.volume = Mathf.Lerp(desertMusic.volume, 0f, 0.4f * Time.deltaTime);
                    forestMusic.volume = Mathf.Lerp(forestMusic.volume, 0.1f, 0.4f * Time.deltaTime);
                    forestMusicAdditional.volume = Mathf.Lerp(forestMusicAdditional.volume, maxVol, 0.4f * Time.deltaTime);
                }

                // On the first forest frame, both layers start together from the top of the chosen
                // loop and its drums, so they stay aligned.
                if (!wasInForest)
                {
                    if (tune == 1)
                    {
                        currentForestIntro = forestIntro1;
                        currentForestLoop = forestLoop1;
                        currentForestAdd = forestLoop1Drums;
                    }
                    else
                    {
                        currentForestIntro = forestIntro2;
                        currentForestLoop = forestLoop2;
                        currentForestAdd = forestLoop2Drums;
                    }
                    forestMusic.clip = currentForestLoop;
                    forestMusic.loop = true;
                    forestMusic.Play();
                    forestMusicAdditional.clip = currentForestAdd;
                    forestMusicAdditional.loop = true;
                    forestMusicAdditional.Play();
                    wasInForest = true;
                }
                else if (!forestMusic.isPlaying)
                {
                    forestMusic.clip = currentForestLoop;
                    forestMusic.Play();
                    forestMusicAdditional.clip = currentForestAdd;                    
                    forestMusicAdditional.Play();
                }
            }
            else if (isAForest)
            {
                walkingTruSrc.volume = Mathf.Lerp(walkingTruSrc.volume, 0f, 2.5f * Time.deltaTime);
                desertMusic.volume = Mathf.Lerp(desertMusic.volume, 0f, 0.3f * Time.deltaTime);
                forestMusic.volume = Mathf.Lerp(forestMusic.volume, maxVol, 0.3f * Time.deltaTime);
                forestMusicAdditional.volume = Mathf.Lerp(forestMusicAdditional.volume, 0f, 0.3f * Time.deltaTime);

                // In this branch the chosen intro plays once on forestMusic, then the loop follows
                // when it ends, and the drum layer is only faded toward zero.
                if (!wasInForest)
                {
                    if (tune == 1)
                    {
                        currentForestIntro = forestIntro1;
                        currentForestLoop = forestLoop1;
                    }
                    else
                    {
                        currentForestIntro = forestIntro2;
                        currentForestLoop = forestLoop2;
                    }
                    forestMusic.clip = currentForestIntro;
                    forestMusic.loop = false;
                    forestMusic.Play();
                    wasInForest = true;
                }
                else if (!forestMusic.isPlaying)
                {
                    forestMusic.clip = currentForestLoop;
                    forestMusic.Play();
                    forestMusicAdditional.Play();
                }
            }
            else
            {
                walkingTruSrc.volume = Mathf.Lerp(walkingTruSrc.volume, 0f, 2.5f * Time.deltaTime);
                desertMusic.volume = Mathf.Lerp(desertMusic.volume, maxVol, 0.3f * Time.deltaTime);
                forestMusic.volume = Mathf.Lerp(forestMusic.volume, 0f, 0.4f * Time.deltaTime);
                forestMusicAdditional.volume = Mathf.Lerp(forestMusicAdditional.volume, 0f, 0.4f * Time.deltaTime);

                // Sources stop only once both have faded below 0.02, so leaving a forest fades the
                // music instead of cutting it. Stopping by name works because waitAndStartPercu is
                // started by the same string.
                if ((forestMusic.isPlaying || forestMusicAdditional.isPlaying) && forestMusic.volume < 0.02f && forestMusicAdditional.volume < 0.02f)
                {
                    forestMusic.Stop();
                    forestMusic.clip = null;
                    forestMusic.loop = false;
                    forestMusicAdditional.Stop();
                    forestMusicAdditional.clip = null;
                    forestMusicAdditional.loop = false;
                    wasInForest = false;
                    waitedLongEnough = false;
                    StopCoroutine("waitAndStartPercu");
                }
            }
        }
        else if(intro)
        {
            windFX.volume = Mathf.Lerp(windFX.volume, 0f, 3f * Time.deltaTime);
            loadingMusic.volume = Mathf.Lerp(loadingMusic.volume, 1f, 0.3f * Time.deltaTime);
            loadingSFX.volume = Mathf.Lerp(loadingSFX.volume, 1f, 1f * Time.deltaTime);
            loadingAlarm.volume = Mathf.Lerp(loadingAlarm.volume, 1f, 3f * Time.deltaTime);
        }
        else
        {
            desertMusic.volume = Mathf.Lerp(desertMusic.volume, 0f, 0.4f * Time.deltaTime);
            forestMusic.volume = Mathf.Lerp(forestMusic.volume, 0f, 0.4f * Time.deltaTime);
            forestMusicAdditional.volume = Mathf.Lerp(forestMusicAdditional.volume, 0f, 0.4f * Time.deltaTime);
            windFX.volume = Mathf.Lerp(windFX.volume, 0.6f, 0.7f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Starts the wait for the drum switch only while in either kind of forest; elsewhere the call
    /// does nothing.
    /// </summary>
    public void hasWaitedMaybe()
    {
        if(isInForest || isAForest)
        {
            StartCoroutine("waitAndStartPercu");
        }
    }

    IEnumerator waitAndStartPercu()
    {
        // Polls every frame until forestMusic passes 90% of its clip, for example 54 s into a 60 s
        // loop. The forest check afterwards drops the switch if the player has left.
        while(forestMusic.time < 0.9f * forestMusic.clip.length)
        {
            yield return null;
        }
        if(isInForest || isAForest)
        {
            waitedLongEnough = true;
        }        
    }

    public void playFlowersAppear()
    {
        StartCoroutine("playFLowers");
    }

    /// <summary>
    /// Needs at least two flowerAppear clips. The second starts 1.3 s before the first ends: with a
    /// 4 s first clip it starts 2.7 s after the first, 4.7 s after the call.
    /// </summary>
    IEnumerator playFLowers()
    {
        yield return new WaitForSeconds(2f);
        SFX.PlayOneShot(flowerAppear[0]);
        yield return new WaitForSeconds(flowerAppear[0].length-1.3f);
        SFX.PlayOneShot(flowerAppear[1]);
    }

    /// <summary>
    /// Setting intro makes Update's loading branch fade these sources in; the alarm starts 0.3 s
    /// later and the computer sound 4 s after that.
    /// </summary>
    public void playLoading()
    {
        loadingMusic.Play();
        StartCoroutine("waitAndPlayComputer");
        intro = true;
    }

    /// <summary>
    /// Clearing intro returns Update to the dead branch, which brings the wind back, while the
    /// loading layers fade out and are then removed.
    /// </summary>
    public void endLoading()
    {
        SFX.PlayOneShot(endLoadSFX);
        intro = false;
        StartCoroutine("waitAndDeleteSources");
    }

    IEnumerator waitAndPlayComputer()
    {
        yield return new WaitForSeconds(0.3f);
        loadingAlarm.Play();
        yield return new WaitForSeconds(4f);
        loadingSFX.Play();
    }

    /// <summary>
    /// Fades the loading layers for 10 s at rate 3, which leaves about 5% after the first second
    /// alone, then destroys the three AudioSource components.
    /// </summary>
    IEnumerator waitAndDeleteSources()
    {
        float temp = Time.time;
        while(Time.time - temp < 10f)
        {
            loadingMusic.volume = Mathf.Lerp(loadingMusic.volume, 0f, 3f * Time.deltaTime);
            loadingSFX.volume = Mathf.Lerp(loadingSFX.volume, 0f, 3f * Time.deltaTime);
            loadingAlarm.volume = Mathf.Lerp(loadingAlarm.volume, 0f, 3f * Time.deltaTime);
            yield return null;
        }
        Destroy(loadingMusic);
        Destroy(loadingSFX);        
        Destroy(loadingAlarm);
    }

    public void explode()
    {
        SFX.PlayOneShot(explosion);
        StartCoroutine("shiftPitch");
    }

    /// <summary>
    /// Three seconds after the blast, pitch rises linearly over 0.25 s; at 0.125 s it is 1 + 4 ×
    /// 0.125 × 0.015 = 1.0075. It is then set to exactly 1.015 so a late frame cannot leave it
    /// short.
    /// </summary>
    IEnumerator shiftPitch()
    {
        yield return new WaitForSeconds(3f);
        float temp = Time.time;
        while(Time.time - temp < 0.25f)
        {
            forestMusic.pitch = 1f + 4f * (Time.time - temp) * 0.015f;
            yield return null;
        }
        forestMusic.pitch = 1.015f;
    }

    public void mute()
    {
        StartCoroutine("getMute");
    }

    /// <summary>
    /// Never ends on its own, so the listener volume keeps easing toward zero while this component
    /// lives; only Start sets it back to 1.
    /// </summary>
    IEnumerator getMute()
    {
        while(true)
        {
            AudioListener.volume = Mathf.Lerp(AudioListener.volume, 0f, Time.deltaTime * 4f);
            yield return null;
        }
    }
}
