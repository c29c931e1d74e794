/*
 * Records a trail of positions while this object's ParticleSystem is emitting. Distance moved is
 * summed every frame, and each time it exceeds spaceBetweenPositions a position rounded to 0.1
 * units is appended (3.14 becomes 3.1). Only the newest nbOfSavedPositions entries are kept.
 * uploadFootsteps passes the list to addFootsteps on the first HSController in the scene and
 * pauses the particles.
 */
using UnityEngine;
using System.Collections.Generic;

public class recordFootstepsPositions : MonoBehaviour
{
    private float spaceTravelledSinceLastPos;
    public float spaceBetweenPositions = 1f;
    public int nbOfSavedPositions = 10;
    public List<Vector3> positions = new List<Vector3>();

    private Vector3 lastPos;
    private ParticleSystem particles;

    void Start()
    {
        lastPos = transform.position;
        particles = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        spaceTravelledSinceLastPos += Vector3.Distance(lastPos, transform.position);
        if (spaceTravelledSinceLastPos > spaceBetweenPositions && particles.enableEmission)
        {
            positions.Add(new Vector3(Mathf.Round(transform.position.x * 10)/10, Mathf.Round(transform.position.y * 10) / 10, Mathf.Round(transform.position.z * 10) / 10));
            spaceTravelledSinceLastPos = 0f;
            if (positions.Count > nbOfSavedPositions)
            {
                positions.RemoveAt(0);
            }
        }

        lastPos = transform.position;
    }

    public void uploadFootsteps()
    {
        FindObjectOfType<HSController>().addFootsteps(positions);
        GetComponent<ParticleSystem>().Pause();
    }
}
