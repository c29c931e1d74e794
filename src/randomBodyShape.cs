/*
 * Gives a character a random body at Start by setting the first nbOfBlendShapes blend shapes to
 * 100 × repartition(random 0–1) and picking a random skin texture. While noise is set, it jitters
 * the next blend shape every frame.
 */
using UnityEngine;

public class randomBodyShape : MonoBehaviour
{
    private float influence;
    public int nbOfBlendShapes = 3;
    public AnimationCurve repartition;
    public bool noise;

    public Texture2D[] skinTextures;

    void Start()
    {
        for (int a = 0; a < nbOfBlendShapes; a++)
        {
            GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(a, 100 * repartition.Evaluate(Random.Range(0f, 1f)));
        }

        int rand = Random.Range(0, skinTextures.Length);
        // The texture is set on sharedMaterial, so every renderer using that material shows the
        // last pick. skinTextures must not be empty.
        GetComponent<SkinnedMeshRenderer>().sharedMaterial.mainTexture = skinTextures[rand];
        GetComponent<SkinnedMeshRenderer>().sharedMaterial.SetTexture("_EmissionMap", skinTextures[rand]);
    }

    void Update()
    {
        if (noise)
        {
            // influence ramps from 0 to 1 in about 0.67 s once noise is on; after that, the weight
            // at index nbOfBlendShapes flickers between 40% and 100% of full.
            if(influence < 1f)
            {
                influence = Mathf.Min(1, influence + 1.5f * Time.deltaTime);
            }
            GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(nbOfBlendShapes, influence * 100 * Random.Range(0.4f, 1f));
        }
    }
}
