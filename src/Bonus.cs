/*
 * Base for falling pickups. Start finds the map through the MapTag object. Update, skipped until
 * the map is found and while a scene fade runs, spins the pickup, lowers it, pulses its scale and
 * keeps it raised over filled ground. Subclasses override Get for the effect and call Destroy
 * after pickup.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {

    BaseMap Map;
    bool NeedRemove;
    public int From;
    public int To;
    public AudioClip applyClip;
    public AudioClip applyVoiceClip;
    float Scale;
    float Sign;
    public virtual void Start () {
        GameObject gmp = GameObject.FindGameObjectWithTag("MapTag");//BaseMap
        Map = gmp.GetComponent<BaseMap> ();
        Scale = 1.0f;
        Sign = 1.0f;
    }

    public virtual void Get()
    {
    }
    void OnDestroy()
    {
    }
    public void Destroy()
    {
        Destroy(gameObject);
    }
    void OnTriggerEnter(Collider other)
    {
    }

    public virtual void Update () {
        if (Map != null)
        {
            if (!SceneFader.FadeInProgress)
            {
                transform.Rotate(Vector3.up, Time.deltaTime * 32.0f);
                transform.position -= new Vector3(0, Time.deltaTime * 8.0f, 0);
                // Scale ping-pongs between about 1 and 1.25 at 0.5 per second, and Sign flips once
                // the value leaves that band.
                Scale += Time.deltaTime * Sign * 0.5f;
                if (Scale > 1.25f)
                {
                    Sign = -1;
                }
                if (Scale < 1)
                {
                    Sign = 1;
                }
                Vector3 vecl;
                var vec = new Vector3(transform.position.x, 1, transform.position.z);
                // Within 1.5 units of any non-empty cell centre, measured at height 1, the pickup
                // is held at height 3 or more; elsewhere it sinks down to height 1.
                for (var i = 0; i < Map.MaxX; i++)
                {
                    for (var j = 0; j < Map.MaxY; j++)
                    {
                        if (Map.Grid[i, j] != BaseMap.CM_EMPTY)
                        {
                            vecl = Map.GetPositionCorr(i, j);
                            if (Vector3.Distance(vecl, vec) < 1.5f)
                            {
                                if (transform.position.y < 3)
                                {
                                    transform.position = new Vector3(transform.position.x, 3, transform.position.z);
                                }

                                break;
                            }
                        }
                    }
                }
                if (transform.position.y < 1)
                {
                    transform.position = new Vector3(transform.position.x, 1, transform.position.z);
                }
                transform.localScale = new Vector3(Scale, Scale, Scale);
            }
        }
    }
}
