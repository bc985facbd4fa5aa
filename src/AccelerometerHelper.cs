/*
 * Exposes smoothed accelerometer tilt as static X and Y values. Each read scales one axis, negates
 * it and feeds it to that axis's moving-average filter, which was seeded with the reading taken
 * when the class first initialized.
 */
using UnityEngine;

public abstract class AccelerometerHelper {
    private const float MAX_ACCELEROMETER_ROTATION_X = 1.5f;
    private const float MAX_ACCELEROMETER_ROTATION_Y = 1f;
    private static FilterHelper filterRotX = new FilterHelper(Input.acceleration.x * MAX_ACCELEROMETER_ROTATION_X * -1f);
    private static FilterHelper filterRotY = new FilterHelper(Input.acceleration.y * MAX_ACCELEROMETER_ROTATION_Y * -1f);

    public static float X{
        get{
            // Each read adds and drops one filter sample, so reading X twice in a frame advances
            // the filter twice; for example, a raw x of 0.4 enters the filter as -0.6.
            return filterRotX.angle(Input.acceleration.x * MAX_ACCELEROMETER_ROTATION_X * -1f);
        }
    }

    public static float Y
    {
        get
        {
            return filterRotY.angle(Input.acceleration.y * MAX_ACCELEROMETER_ROTATION_Y * -1f);
        }
    }
}
