/*
 * Makes the object pulse: every fps seconds its scale grows by sizer until it reaches maxSize,
 * then shrinks by sizer back to its starting scale, and repeats.
 */
using UnityEngine;

public class UIControlGameScreen : MonoBehaviour
{
    public float fps = 0.1f;
    public float sizer = 0.001f;
    public float maxSize = 2;

    Vector3 startSize;
    Vector3 startPos;
    float lastTime;
    bool inverseScale;

    void Start()
    {
        startPos = transform.position;
        startSize = transform.localScale;
    }

    void Update()
    {
        // With the defaults of 0.1 s and 0.001 per step, growing from scale 1 to 2 takes 1000
        // steps, about 100 s.
        if (Time.time > lastTime + fps)
        {
            // Growth also requires the x scale to be below 3.
            if (transform.localScale.x < 3 && !inverseScale)
            {
                transform.localScale += Vector3.one * sizer;
                if (transform.localScale.x > maxSize)
                {
                    // The clamp sets all axes to maxSize.
                    transform.localScale = Vector3.one * maxSize;
                }
                if (transform.localScale == Vector3.one * maxSize)
                {
                    inverseScale = true;
                }
            }
            else if (inverseScale)
            {
                transform.localScale -= Vector3.one * sizer;
                if (transform.localScale.x < startSize.x)
                {
                    transform.localScale = startSize;
                }
                if (transform.localScale == startSize)
                {
                    inverseScale = false;
                }
            }
            lastTime = Time.time;
        }
    }
}
