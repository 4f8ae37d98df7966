/*
 * Spins this object about its local z axis each frame and, when a sun is assigned, keeps the sun
 * on a circle of the given radius around it in the y-z plane, restoring and saving both positions
 * through config values.
 */
using System;
using UnityEngine;

public class MoonAutoAnimate : MonoBehaviour
{
    public Transform sun;
    public static MoonAutoAnimate currentMoon;
    public bool animate = true;

    public float speed = 1; // Moon rotation speed
    [Range(0, 2 * Mathf.PI)]
    public float pos = Mathf.PI; // Sun position
    public float radius = 2.0f;
    private float maxRotation = 2 * Mathf.PI;


    void Start()
    {
        pos = Convert.ToSingle(Variable.GetConfigValue("TheSunPos"));

        Quaternion quat = transform.localRotation;
        // The saved value goes straight into the quaternion's raw z component, matching what
        // LateUpdate stores from localRotation.z.
        quat.z = Convert.ToSingle(Variable.GetConfigValue("TheMoonPosY"));

        transform.localRotation = quat;
    }

    void LateUpdate()
    {
        if (!animate)
            return;

        transform.Rotate(Vector3.forward * speed * Time.deltaTime);

        if (sun)
        {
            Vector3 vec = sun.localPosition;
            // The angle is pos * 2, so one pass of pos from 0 to 2π carries the sun around twice;
            // at 0.01 degrees per frame that pass takes 36000 frames.
            sun.localPosition = InternalFunction.SetVector(vec.x, transform.localPosition.y + Mathf.Cos(pos * 2) * radius,
         transform.localPosition.z + Mathf.Sin(pos * 2) * radius);

            if (pos >= maxRotation)
                pos = 0;

            pos += 0.01f * Mathf.Deg2Rad;

            Variable.SetConfigValue("TheSunPos", pos);
        }

        Variable.SetConfigValue("TheMoonPosY", transform.localRotation.z);
    }


    public static void SaveMoonSettings()
    {

    }
}
