/*
 * Merges every scene mesh that uses batchedMat into combined meshes under this object, at most 100
 * source meshes per combined child, and deactivates each source once it is recorded. MEGABATCH
 * gathers and reparents the meshes, then combineSplit builds the groups.
 */
using UnityEngine;

public class batchtrees : MonoBehaviour
{
    public Material batchedMat;


    public void MEGABATCH()
    {
        MeshRenderer[] renderers = FindObjectsOfType<MeshRenderer>();


        foreach(MeshRenderer meshholder in renderers)
        {
            if (meshholder.sharedMaterial == batchedMat)
            {
                // Children are lifted to the mesh's parent first, so only the matching mesh itself
                // is gathered.
                while(meshholder.transform.childCount > 0)
                {
                    meshholder.transform.GetChild(0).parent = meshholder.transform.parent; 
                }
                meshholder.transform.parent = transform;
            }
        }
        combineSplit();
    }



    void combineSplit()
    {
        // Read before any group object exists, so the new combined children are not fed back into
        // the merge.
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();


            for (int i = 0; i < filters.Length; i += 100)
            {
                GameObject temp = new GameObject();
                temp.transform.parent = transform;
                temp.AddComponent<MeshFilter>();
                temp.AddComponent<MeshRenderer>();
                temp.GetComponent<MeshRenderer>().sharedMaterial = batchedMat;

                // Groups advance in steps of 100; e.g. 250 filters give arrays of 100, 100 and 50
                // on three new child objects.
                CombineInstance[] combine = new CombineInstance[Mathf.Min(100, filters.Length - i)];

                for (int j = 0; i + j < filters.Length && j < 100f; j++)
                {
                    combine[j].mesh = filters[i + j].sharedMesh;
                    combine[j].transform = filters[i + j].transform.localToWorldMatrix;
                    filters[i + j].gameObject.active = false;
                }

                temp.GetComponent<MeshFilter>().mesh = new Mesh();
                temp.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
                temp.gameObject.active = true;
                transform.gameObject.active = true;
            }
        
    }






}
