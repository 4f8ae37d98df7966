/*
 * Moves a star along its up axis and turns it by a random angle every few seconds. When it leaves
 * the camera view, it asks its spawner to refill its slot, then destroys itself.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    public StarsGenerate spawner;
    public int instanceIndex;

    public float speed = 0.2f;
    public bool rotate = true;
    public float timeForRatation = 3.0f;
    private float lastTime;
    float speeding;

    void Start()
    {
        // speed is read once here, so values the spawner sets after Instantiate but before Start
        // still apply
        speeding = speed;
    }

    void Update()
    {
        if (InternalFunction.LeaveOfCamera(transform.position, 2f))
        {
            // respawn is skipped while StarsGenerateControl.currentStarsControl is set
            if (!StarsGenerateControl.currentStarsControl)
                spawner.Spawn(instanceIndex, true);

            Destroy(gameObject);
        }

        transform.Translate(transform.up * Time.deltaTime * speeding);

        if (rotate && Time.time > lastTime + timeForRatation)
        {
            transform.Rotate(new Vector3(0, 0, 1) * Random.Range(-360f, 360f) * Time.deltaTime);

            lastTime = Time.time;
        }
    }
}
