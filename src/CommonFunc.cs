/*
 * Static helpers that return a direction's angle in the XY plane, in degrees, counterclockwise
 * from +X, with z ignored. The two-argument form measures v1 - v2.
 */
using UnityEngine;

public class CommonFunc {
    
    public static float GetDegree(Vector3 v1, Vector3 v2)
    {
        Vector3 direction = v1 - v2;
        direction.z = 0;
        Quaternion rot = Quaternion.FromToRotation(direction, Vector3.right);
        Vector3 dirEuler = rot.eulerAngles;

        // Example: direction (0, 1) gives euler z 270, shifted to -90, then negated to 90.
        if (dirEuler.z > 180f)
        {
            dirEuler.z -= 360f;

        }
        return dirEuler.z * -1f;
    }

    public static float GetDegree(Vector3 v1)
    {
        Vector3 direction = v1;
        direction.z = 0;
        Quaternion rot = Quaternion.FromToRotation(direction, Vector3.right);
        Vector3 dirEuler = rot.eulerAngles;

        if (dirEuler.z > 180f)
        {
            dirEuler.z -= 360f;

        }
        return dirEuler.z * -1f;
    }
}
