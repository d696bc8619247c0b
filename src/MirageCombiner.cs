/*
 * Turns a car model built from many child parts into one mesh on this object, in two delayed
 * steps. Optimize saves the target's world pose, then parents the target under this object at a
 * zero local pose. It also removes hidden parts, tints the second material with the current car
 * colour and schedules Combine. Combine merges the meshes and restores pose and parenting. Update
 * zeroes the local rotation every frame.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MirageCombiner : MonoBehaviour
{
    public Transform wheel;

    public Transform target;
    public Transform parent;

    public Vector3 origPos;
    public Quaternion origRot;

    public Texture2D front1;
    public Texture2D front2;
    public Texture2D front3;

    public Texture2D side1;
    public Texture2D side2;
    public Texture2D side3;

	// Use this for initialization
	private void Start ()
	{
	    Invoke("Optimize", 0.1f);
	}

    private void Optimize()
    {
        
        name = "mCar";

        // If the wheel is a child, unparenting it here keeps its meshes out of the children
        // Combine collects; Combine reattaches it afterwards.
        wheel.transform.parent = null;
        target.transform.parent = transform;
        origPos = target.position;
        origRot = target.rotation;

        target.localPosition = new Vector3(0,0,0);
        target.transform.localRotation = Quaternion.Euler((new Vector3(0, 0, 0))); 

        int i = 0;

        // Destroy takes effect at the end of the frame, so removing children here does not shift
        // the indices or childCount this loop reads.
        for (i = 0; i < transform.GetChild(0).transform.childCount; i++)
        {
            if (!transform.GetChild(0).transform.GetChild(i).gameObject.transform.renderer.enabled) 
                  Destroy(transform.GetChild(0).transform.GetChild(i).gameObject);
        }

        Color col = CarPartManager.GetColorFromCarColor(CarPartManager.instance.GetCurrentCarStats().carColor);

        renderer.materials[1].color = col;
        
        // Combine runs in a later frame, after the deferred destroys have finished, so removed
        // parts are not merged.
        Invoke("Combine", 0.001f);
    }

    void Update()
    {
        transform.localRotation = Quaternion.Euler(new Vector3(0,0,0)); 
    }

    /// <summary>
    /// Merges every child mesh into this object's mesh in its local frame, then hides the sources
    /// and restores the saved pose and parenting.
    /// </summary>
    void Combine()
    {
        int i = 0;
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        while (i < meshFilters.Length)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            // Maps each part from its own space into this object's local space, so the merged mesh
            // keeps every part where it sat relative to this object.
            combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.active = false;
            i++;
        }
        Destroy(target.gameObject);
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        // GetComponentsInChildren also returns this object's own MeshFilter, so the loop
        // deactivated this object too; this line turns it back on.
        transform.gameObject.active = true;
        transform.position = origPos;
        transform.localRotation = origRot;
        wheel.transform.parent = transform;
        transform.parent = parent;
        // The final world position is the point half a unit along the parent's negative local z
        // axis.
        transform.position = parent.transform.TransformPoint(0,0,-0.5f);
    }
}
