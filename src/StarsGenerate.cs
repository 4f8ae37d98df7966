/*
 * Keeps a fixed number of star slots in a list, each filled with a random star prefab at a random
 * point at z = 10. Stars call Spawn with their own index to be replaced when they leave view. The
 * list must hold count slots before Spawn runs, which StarSpawn arranges; DestroyAllStar empties
 * the list, so ReSpawn starts again from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarsGenerate : MonoBehaviour
{
    public int count = 100;
    public bool allStarSetDirection = false;
    public GameObject[] StarsPrefabs;

    public GameObject starParent;
    public List<GameObject> stars;

    public static StarsGenerate currentStarSpawner;

    void Awake()
    {
        currentStarSpawner = this;
    }

    // Use this for initialization
    void Start()
    {
        stars = new List<GameObject>();

        starParent = new GameObject("StarParent");
        starParent.transform.SetParent(transform, false);

        StarSpawn();
    }

    /// <summary>
    /// index of the first empty or destroyed slot, or -1 when every slot holds a live star
    /// </summary>
    int GetNullStarList()
    {
        int i = 0;
        foreach (GameObject g in stars)
        {
            if (g == null)
                return i;

            i++;
        }

        return -1;
    }

    public void Spawn(int index, bool replace = false)
    {
        // a destroyed star compares equal to null under Unity's object equality, so its slot
        // refills; replace forces a new star even when the old one still exists
        if (stars[index] == null || replace)
        {
            GameObject g = Instantiate(StarsPrefabs[Random.Range(0, StarsPrefabs.Length)], starParent.transform.position, Quaternion.identity) as GameObject;
            g.name += "_" + index;
            g.GetComponent<Star>().instanceIndex = index;

            g.transform.SetParent(starParent.transform, false);
            // position is set after parenting, in world space
            g.transform.position = GeneratePoint();
            g.GetComponent<Star>().spawner = this;

            // uniform mode: no rotation and speed -0.2, so every star drifts along -y
            if (allStarSetDirection)
            {
                g.GetComponent<Star>().rotate = false;
                g.transform.rotation = Quaternion.identity;
                g.GetComponent<Star>().speed = -0.2f;
            }

            stars[index] = g;
        }
    }

    public void StarSpawn()
    {
        // pads the list with null slots so Spawn can index 0 to count-1
        if (stars.Count != count)
        {
            int difference = count - stars.Count;

            for (int i = 0; i < count; i++)
                stars.Add(null);
        }

        for (int i = 0; i < count; i++)
            Spawn(i);

    }

    public void ReSpawn()
    {
        DestroyAllStar();
        StarSpawn();
    }

    [ContextMenu("Destroy all Star")]
    public void DestroyAllStar()
    {
        stars.ForEach(current => { if (current) { Destroy(current); } });
        stars.Clear();
    }

    public static Vector3 GeneratePoint()
    {
        float width = 8.0f;
        float height = 8.0f;

        // x and y uniform in -8 to 8, z fixed at 10
        return InternalFunction.SetVector(Random.Range(-width, width), Random.Range(-height, height), 10.0f);
    }
}
