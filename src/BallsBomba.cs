/*
 * A bomb ball that first drops at 10 units per second until it reaches y = 3, then moves and
 * bounces like a normal ball. Map-edge checks keep it inside 0..MaxX and 0..MaxY. Its destruction
 * effect is an explosion particle that lasts 2 seconds.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BallsBomba : Balls
{
    bool Falling;

    public GameObject explParticle;
    // Use this for initialization
    public override void Start ()
    {
        base.Start();
        // Set after base.Start, because base.Start resets this flag to false.
        RemoveOnPlayerDie = true;
        Falling = true;
    }

    public override void RunDestrEffect()
    {
        Destroy(Instantiate(explParticle, transform.position, Quaternion.identity), 2.0f);
    }

    void OnDestroy()
    {
    }

    public override void Update()
    {
        if (Falling)
        {
            transform.position -= new Vector3(0f, Time.deltaTime * 10f, 0f);
            if (transform.position.y < 3f)
            {
                transform.position = new Vector3(transform.position.x, 3f, transform.position.z);
                Falling = false;
            }
            return;
        }
        base.Update();
    }

    /// <summary>
    /// Scales up a near-zero x component before normalizing, for example 0.05 to 0.5. This keeps
    /// some motion along x after a bounce off a side edge.
    /// </summary>
    void NormalizeX()
    {
        if (Mathf.Abs(velocity.x) < 0.01f)
        {
            velocity.x *= 100;
        }
        else if (Mathf.Abs(velocity.x) < 0.1f)
        {
            velocity.x *= 10;
        }

        velocity.Normalize();
    }

    void NormalizeZ()
    {
        if (Mathf.Abs(velocity.z) < 0.01f)
        {
            velocity.z *= 100;
        }
        else if (Mathf.Abs(velocity.z) < 0.1f)
        {
            velocity.z *= 10;
        }

        velocity.Normalize();
    }

    public override Vector3 CollisionWithMap(BaseMap Map)
    {
        Vector3 ret = base.CollisionWithMap(Map);

        // Leaving the map on any side makes the velocity point back inward and places the ball 0.2
        // inside that edge.
        if (transform.position.x < 0)
        {
            velocity.x = Mathf.Abs(velocity.x);
            NormalizeX();

            transform.position = new Vector3(0.2f, transform.position.y, transform.position.z);
        }

        if (transform.position.x > Map.MaxX)
        {
            velocity.x = -1 * Mathf.Abs(velocity.x);
            NormalizeX();

            transform.position = new Vector3(Map.MaxX - 0.2f, transform.position.y, transform.position.z);
        }

        if (transform.position.z < 0)
        {
            velocity.z = Mathf.Abs(velocity.z);
            NormalizeZ();

            transform.position = new Vector3(transform.position.x, transform.position.y, 0.2f);
        }

        if (transform.position.z > Map.MaxY)
        {
            velocity.z = -1 * Mathf.Abs(velocity.z);
            NormalizeZ();

            transform.position = new Vector3(transform.position.x, transform.position.y, Map.MaxY - 0.2f);
        }




        return ret;
    }
}
