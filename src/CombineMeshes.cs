/*
 * At startup this merges every child mesh, and this object's own, into one new mesh on this
 * object's MeshFilter, and hides each source object.
 */
using UnityEngine;
public class CombineMeshes : MonoBehaviour
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class ExampleClass : MonoBehaviour
    {
        void Start()
        {
            MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
            CombineInstance[] combine = new CombineInstance[meshFilters.Length];
            for (int i = 0; i < meshFilters.Length; i++)
            {
                combine[i].mesh = meshFilters[i].sharedMesh;
                combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
                meshFilters[i].gameObject.SetActive(false);
            }
            transform.GetComponent<MeshFilter>().mesh = new Mesh();
            transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
            // GetComponentsInChildren includes this object's own filter, so the loop deactivated
            // this object too; this line turns it back on.
            transform.gameObject.SetActive(true);
        }
    }
}
