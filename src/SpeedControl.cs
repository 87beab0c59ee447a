/*
 * Holds one shared game speed with a pause that remembers the previous value. Stop saves the speed
 * and sets it to zero, Start restores the saved value, and Restart returns to the default.
 * DefaultSpeed is capped at 0.7 and Speed at 1. Setting the default also makes it the value Start
 * restores.
 */
using UnityEngine;

public class SpeedControl
{
    private static float defaultSpeed = 0.3f;
    private static float speed = defaultSpeed;
    private static float beforeSpeed = 0f;
    private static bool isStopping = false;

    public static float DefaultSpeed { get { return defaultSpeed; } set { defaultSpeed = value; if (defaultSpeed > 0.7f) { defaultSpeed = 0.7f; }  beforeSpeed = defaultSpeed; } }
    public static float Speed { get { return speed; } set { speed = value; if (speed > 1f) { speed = 1f; } } }
    public static float BeforeSpeed { set { beforeSpeed = value; } }
    public static bool IsStopping { get { return isStopping; } }

    public static void Stop()
    {
        // A second Stop would overwrite the saved speed with zero.
        if(isStopping)
        {
            return;
        }

        isStopping = true;
        beforeSpeed = speed;
        speed = 0;
    }

    public static void Start()
    {
        isStopping = false;
        speed = beforeSpeed;
    }

    public static void Restart()
    {
        isStopping = false;
        speed = defaultSpeed;
    }

}
