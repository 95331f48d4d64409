/*
 * A ball enemy that moves on the XZ plane and bounces off solid grid cells and other balls.
 * velocity holds only a direction, which Update renormalizes each frame; the distance moved comes
 * from speed and three global multipliers. Update moves the ball and caps the step at Radius.
 * CollisionWithMap then pushes the ball out of any solid cell it overlaps and turns the matching
 * velocity component away from that cell. Derived classes override Start, Update,
 * CollisionWithMap, RunDestrEffect and OnCollision.
 */
using UnityEngine;

public class Balls : MonoBehaviour
{
    private Rigidbody rb;
    public bool RemoveOnPlayerDie = false;
    public Material[] Mat;
    public GameObject enemyObj;
    public float Radius;
    /// <summary>
    /// Treated as a unit direction: Start, Update and OnCollisionWithBall normalize it, and the
    /// bounce helpers change only the signs of its components.
    /// </summary>
    public Vector3 velocity;
    public float speed;
    /// <summary>
    /// Grid value that CollisionWithMap treats as solid, along with BaseMap.CM_NO_WAY. BallsHeavy
    /// also clears map cells that hold this value.
    /// </summary>
    public int CollisionID;
    public AudioClip hitClip;
    public AudioClip hitWallClip;
    public GameObject bonusExplParticle;
    public AudioClip bonusExplClip;

    public bool InfinitMass = false;

    public bool affectFilling = true;

    /// <summary>
    /// Position before the most recent Update step, used to cap how far one frame can move the
    /// ball.
    /// </summary>
    Vector3 oldPos = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);

    void Awake()
    {
        transform.position.Set(10.0f, 1.0f, 10.0f);
        oldPos.Set(10.0f, 1.0f, 10.0f);
    }
    public virtual void RunDestrEffect()
    { }

    // Use this for initialization
    public virtual void Start()
    {
        RemoveOnPlayerDie = false;
        InfinitMass = false;

        rb = GetComponent<Rigidbody>();
        rb.freezeRotation = true;
        transform.parent = null;
        transform.position.Set(10f, 0, 10f);
        // Each component gets a magnitude of 0.4 to 0.6. The integer Random.Range(-5, 5) returns
        // -5..4, so the value is negative in 5 of 10 cases, giving each sign a 50% chance.
        float x = Random.Range(0.4f, 0.6f);
        if (Random.Range(-5, 5) < 0) x = -x;
        
        float y = Random.Range(0.4f, 0.6f);
        if (Random.Range(-5, 5) < 0) y = -y;

        Vector3 newVel = new Vector3(x, 0, y);

        // Below z = 24 the x part is redrawn from -1..1 and z is forced negative. For example, x =
        // 0.2 and y = 0.5 give (0.2, 0, -0.5) before normalizing.
        if (transform.position.z < 24) //если слишком сверху насперснию, то запускаем вниз
        {
            x = Random.Range(-1.0f, 1.0f);
            y = -Mathf.Abs(y);
            newVel = new Vector3(x, 0, y);
        }

        newVel.Normalize();
        velocity = newVel;
        oldPos.Set(10f, 1f, 10f);

        oldPos = transform.position;
    }

    public void InitOldPos(Vector3 pos)
    {
        oldPos = pos;
    }

    public void InitMaterial(int LevIndex)
    {
        // Materials cycle by level: LevIndex 1 uses Mat[0], and with 3 materials level 5 uses
        // (5-1)%3 = 1. LevIndex must be 1 or more, because C# % keeps the sign of a negative
        // operand. An empty Mat array leaves the material unchanged.
        int index = 0;
        if (Mat.Length > 0)
            index = (LevIndex - 1) % Mat.Length;
        else
            return;

        enemyObj.GetComponent<Renderer>().material = Mat[index];
    }

    public virtual void Update()
    {
        // The ball stays frozen while a scene fade is running.
        if (SceneFader.FadeInProgress)
            return;

        oldPos = transform.position;

        velocity.Normalize();



        // Step = direction × frame time × speed × player enemy multiplier × EnemySpeed.eSpeed ×
        // the map's EnemySpeedScale.
        transform.position += velocity * Time.deltaTime * speed * Player.EnemySpeed.Value * EnemySpeed.eSpeed * BaseMap.Settings.EnemySpeedScale;

        float Dist = Vector3.Distance(oldPos, transform.position);

        // If a long frame would move the ball farther than its radius, the step is cut to exactly
        // Radius along velocity. For example, Radius 0.5 and a computed step of 0.8 become a step
        // of 0.5. This limits how deep the ball can enter a cell before CollisionWithMap pushes it
        // out.
        if (Dist > Radius)
        {
            transform.position = oldPos;
            transform.position += velocity * Radius;
        }
        // The spin angles use only speed and the player multiplier, not eSpeed or EnemySpeedScale.
        transform.RotateAround(new Vector3(0.0f, 0.0f, 1.0f), -velocity.x * Time.deltaTime * speed * Player.EnemySpeed.Value);
        transform.RotateAround(new Vector3(1.0f, 0.0f, 0.0f), velocity.z * Time.deltaTime * speed * Player.EnemySpeed.Value);
    }

    /// <summary>
    /// Scans every cell of TmpGrid, MaxX × MaxY per call. For each solid cell it tests four probe
    /// points, each Radius from the center toward -x, +x, -z and +z. The first hit found on each
    /// axis pushes the ball out and sets the velocity sign. The HitXPlus and HitYPlus flags then
    /// skip that axis for all later cells, so a call corrects x at most once and z at most once.
    /// Returns the last probe point that hit, or (-1, -1, -1) when nothing was hit.
    /// </summary>
    public virtual Vector3 CollisionWithMap(BaseMap Map)
    {
        Vector2Int collisionPoint = new Vector2Int(-1, -1);

        bool HitXPlus = false;
        bool HitYPlus = false;
        Vector3 HitDist = new Vector3(-1f, -1f, -1f);

        for (int x = 0; x < Map.MaxX; x++)
        {
            for (int y = 0; y < Map.MaxY; y++)
            {
                // Cells equal to CollisionID or to CM_NO_WAY count as solid for this ball.
                if (Map.TmpGrid[x,y] == CollisionID || Map.TmpGrid[x, y] == BaseMap.CM_NO_WAY)
                {
                    float x1 = x;
                    float x2 = x + 1.0f;

                    float y1 = y;
                    float y2 = y + 1.0f;

                    //отодвинуть, если мяч пересек клетку и его элемент находится внутри клетки
                    bool PlayHit = false;
                    if (!HitXPlus)
                    {
                        // Example: center x = 3.3 and Radius 0.5 put the left probe at 2.8, inside
                        // cell x = 2, which spans [2, 3]. The ball moves to x = 3.5 and velocity.x
                        // becomes positive.
                        if (Map.PointInsideSquare(x1, x2, y1, y2, transform.position.x - Radius, transform.position.z))
                        {
                            HitDist.Set(transform.position.x - Radius, 1f, transform.position.z);
                            HitRightSide();
                            transform.position = new Vector3(x2 + Radius, transform.position.y, transform.position.z);
                            collisionPoint.Set(x, y);
                            PlayHit = true;
                            HitXPlus = true;
                        }
                    }
                    if (!HitXPlus)
                    {
                        if (Map.PointInsideSquare(x1, x2, y1, y2, transform.position.x + Radius, transform.position.z))
                        {
                            HitDist.Set(transform.position.x + Radius, 1f, transform.position.z);
                            HitLeftSide();
                            transform.position = new Vector3(x1 - Radius, transform.position.y, transform.position.z);
                            collisionPoint.Set(x, y);
                            PlayHit = true;
                            HitXPlus = true;
                        }
                    }
                    if (!HitYPlus)
                    {
                        // The -z probe lies inside the cell, so the ball is moved to the cell's
                        // upper z edge and given a positive z velocity.
                        if (Map.PointInsideSquare(x1, x2, y1, y2, transform.position.x, transform.position.z - Radius))
                        {
                            HitDist.Set(transform.position.x, 1f, transform.position.z - Radius);
                            HitUpSide();
                            transform.position = new Vector3(transform.position.x, transform.position.y, y2 + Radius);
                            collisionPoint.Set(x, y);
                            PlayHit = true;
                            HitYPlus = true;
                        }
                    }
                    if (!HitYPlus)
                    {
                        if (Map.PointInsideSquare(x1, x2, y1, y2, transform.position.x, transform.position.z + Radius))
                        {
                            HitDist.Set(transform.position.x, 1f, transform.position.z + Radius);
                            HitBottomSide();
                            transform.position = new Vector3(transform.position.x, transform.position.y, y1 - Radius);
                            collisionPoint.Set(x, y);
                            PlayHit = true;
                            HitYPlus = true;
                        }
                    }


                    // The sound plays once per cell that produced a hit, so touching two cells at
                    // a corner can play it twice.
                    if (PlayHit)
                    {
                        AudioManager.instance.PlaySound(hitWallClip, transform.position);
                    }
                    
                }
            }
        }
        return HitDist;
    }

    /// <summary>
    /// These four helpers set a sign with Mathf.Abs, so calling one twice gives the same result.
    /// InvertVelX and InvertVelY instead flip the sign on every call.
    /// </summary>
    public void HitRightSide()
    {
        velocity.x = Mathf.Abs(velocity.x);
    }
    public void HitLeftSide()
    {
        velocity.x = -Mathf.Abs(velocity.x);
    }
    public void HitUpSide()
    {
        velocity.z = Mathf.Abs(velocity.z);
    }
    public void HitBottomSide()
    {
        velocity.z = -Mathf.Abs(velocity.z);
    }

    public void InvertVelX()
    {
        velocity.x *= -1.0f;
    }

    public void InvertVelY()
    {
        velocity.z *= -1.0f;
    }

    /// <summary>
    /// Touching a BonusTag trigger spawns a particle effect that is destroyed after 2 seconds,
    /// plays a sound and removes the bonus object.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("BonusTag"))
        {
            Destroy(Instantiate(bonusExplParticle, other.gameObject.transform.position, Quaternion.identity), 2.0f);
            AudioManager.instance.PlaySound(bonusExplClip, transform.position);
            Destroy(other.gameObject);
        }
    }
    /// <summary>
    /// hitClip plays for every collision except with objects tagged Player or BonusTag.
    /// </summary>
    private void OnCollisionEnter(Collision info)
    {
        string tag = info.gameObject.tag;
        if (tag == "Player")
        {
            return;
        }
        if (tag == "BonusTag")
        {
            return;
        }

        if (tag != "Player")
            AudioManager.instance.PlaySound(hitClip, transform.position);
    }

    public void LookAt(Vector3 lookPoint)
    {
        // Keeping the ball's own height limits the turn to rotation about the vertical axis.
        Vector3 newLook = new Vector3(lookPoint.x, transform.position.y, lookPoint.z);
        transform.LookAt(newLook);
    }

    public bool SphereToSphereCollision(Balls obj)
    {
        // The threshold is a fixed 2.0 and does not depend on Radius.
        if (Vector3.Distance(transform.position, obj.transform.position) < 2.0f)
        {
            return true;
        }
        return false;

    }
    public virtual void OnCollision()
    {

    }

    /// <summary>
    /// Models equal masses: the two velocity components along the line between centers are swapped.
    /// For example, normal speeds of -0.8 and 0.3 give optimalSpeed -0.55, and afterward this ball
    /// has 0.3 along the normal and circle2 has -0.8. If the centers coincide, the normal is zero
    /// and the velocities are only renormalized.
    /// </summary>
    public void OnCollisionWithBall(Balls circle2)
    {
        circle2.OnCollision();
        AudioManager.instance.PlaySound(hitClip, transform.position);

        Vector3 normal = (transform.position - circle2.transform.position).normalized;

        float speed1 = Vector3.Dot(velocity, normal);
        float speed2 = Vector3.Dot(circle2.velocity, normal);
        float optimalSpeed = (speed1 - speed2) / 2;

        // Find new speeds
        Vector3 newVelocity1 = velocity - 2f * 1 * optimalSpeed * normal;
        Vector3 newVelocity2 = circle2.velocity + 2f * 1 * optimalSpeed * normal;
        newVelocity1.Normalize();
        newVelocity2.Normalize();
        // Assign Speeds
        velocity = newVelocity1;
        circle2.velocity = newVelocity2;

        Vector3 tmp = circle2.transform.position - transform.position;
        tmp.Normalize();

        // circle2 is placed 2.1 from this ball, just beyond the 2.0 distance used by
        // SphereToSphereCollision.
        circle2.transform.position = transform.position + (tmp * 2.1f);
    }


    /// <summary>
    /// Solves p1 + u(p2-p1) = p3 + v(p4-p3); only the x and y of p4 are used. A zero d means the
    /// segments are parallel or collinear, and the method returns false. Example: (0,0)-(2,2) and
    /// (0,2)-(2,0) give d = -8 and u = v = 0.5, so the intersection is (1,1).
    /// </summary>
    public bool LineSegmentsIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector3 p4, out Vector2 intersection)
    {
        intersection = Vector2.zero;

        var d = (p2.x - p1.x) * (p4.y - p3.y) - (p2.y - p1.y) * (p4.x - p3.x);

        if (d == 0.0f)
        {
            return false;
        }

        var u = ((p3.x - p1.x) * (p4.y - p3.y) - (p3.y - p1.y) * (p4.x - p3.x)) / d;
        var v = ((p3.x - p1.x) * (p2.y - p1.y) - (p3.y - p1.y) * (p2.x - p1.x)) / d;

        if (u < 0.0f || u > 1.0f || v < 0.0f || v > 1.0f)
        {
            return false;
        }

        intersection.x = p1.x + u * (p2.x - p1.x);
        intersection.y = p1.y + u * (p2.y - p1.y);

        return true;
    }
}
