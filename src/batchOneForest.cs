/*
 * Thirty seconds after start, gathers the sibling meshes that use batchedMat under this object and
 * merges them into one mesh on its own MeshFilter, deactivating the originals. batch runs before
 * combine, because combine reads only this object's children.
 */
using UnityEngine;
using System.Collections;

public class batchOneForest : MonoBehaviour
{
    public Material batchedMat;

    void Start()
    {
        StartCoroutine("waitnlaunch");
    }
    IEnumerator waitnlaunch()
    {
        yield return new WaitForSeconds(30.0f);
        batch();
    }

    public void batch()
    {
        // combine bakes world-space matrices, so keeping this object at the origin stops the
        // merged vertices from being moved a second time.
        transform.position = Vector3.zero;

        MeshRenderer[] ren = transform.parent.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer meshholder in ren)
        {
            if (meshholder.sharedMaterial == batchedMat && meshholder.gameObject.active)
            {
                // Children are lifted to the mesh's parent first, so reparenting the mesh does not
                // drag them into the merge.
                while (meshholder.transform.childCount > 0)
                {
                    meshholder.transform.GetChild(0).parent = meshholder.transform.parent;
                }
                meshholder.transform.parent = transform;
            }
        }

        combine();
    }



    void combine()
    {
        // This object's own filter is left out so the result is not merged into itself.
        MeshFilter[] filters = System.Array.FindAll(GetComponentsInChildren<MeshFilter>(), f => f.transform != transform);
        CombineInstance[] combine = new CombineInstance[filters.Length];

        for (int i = 0; i < filters.Length; i++)
        {
            combine[i].mesh = filters[i].sharedMesh;
            combine[i].transform = filters[i].transform.localToWorldMatrix;
            filters[i].gameObject.active = false;
        }

        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        transform.gameObject.active = true;
    }




}
