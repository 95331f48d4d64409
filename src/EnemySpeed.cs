/*
 * Raises the enemy speed factor along a quadratic Bézier curve from A to C over 100 seconds and
 * publishes it in the static eSpeed. For example, index 2 gives A = B = 1.1 and C = 1.2.
 */
using UnityEngine;

public struct EnemySpeed
{
    public static float eSpeed;

    public float A;
    public float B;
    public float C;
    public float t;

    public void Init(int index)
    {
        A = 1.0f + index * 0.05f;
        B = A;
        C = A + 0.1f;

        t = 0;
    }
    
    public void Update()
    {
        t += Time.deltaTime / 100;

        if (t > 1f)
            t = 1.0f;

        eSpeed = A * (1 - t) * (1 - t) + B * 2 * t * (1 - t) + C * t * t;
    }
}
