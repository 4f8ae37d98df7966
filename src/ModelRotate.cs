/*
 * Gives a model a random size and orientation on wake, then every 0.2 seconds while unpaused turns
 * it by an amount that swings back and forth between -360 and 360 in steps of 1.
 */
using UnityEngine;

public class ModelRotate : MonoBehaviour
{

    public float currentRotate;

    private bool inverse;
    private float lastTime;

    private float minYRotate = -360, maxYRotate = 360, stepRotate = 1f;


    private void Awake()
    {
        // Random.Range with ints excludes the upper bound, so the uniform scale is 1, 2 or 3.
        transform.localScale = Vector3.one * Random.Range(1, 4);
        transform.rotation = Random.rotation;
    }


    void Update()
    {
        if (Pause.pause)
            return;


        if (Time.time > lastTime + 0.2f)
        {

            if (currentRotate < minYRotate)
            {
                inverse = false;
                currentRotate = minYRotate;
            }
            else if (currentRotate > maxYRotate)
            {
                inverse = true;
                currentRotate = maxYRotate;
            }

            if (inverse)
                currentRotate -= stepRotate;
            else
                currentRotate += stepRotate;

            transform.Rotate(Vector3.up + Vector3.forward * currentRotate * Time.deltaTime);

            lastTime = Time.time;
        }

    }
}
