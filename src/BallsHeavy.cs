/*
 * A heavy ball that breaks walls. After the base bounce, if the contact point is more than 2 units
 * inside every map edge, it clears each cell equal to CollisionID within 1.1 of that point, except
 * cells in the 3-cell border, spawning debris for each. It then rebuilds the map gaps and mesh and
 * plays a sound, even if no cell was cleared.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BallsHeavy : Balls
{
    public Material brickMat;
    public GameObject MIExpl;
    public AudioClip destroyWallClip;

    public override Vector3 CollisionWithMap(BaseMap Map)
    {
        Vector3 ret = base.CollisionWithMap(Map);


        // A miss returns (-1, -1, -1), which fails this check.
        if (ret.x > 2 && ret.x < Map.MaxX - 2 && ret.z > 2 && ret.z < Map.MaxY - 2)
        {
            for (int x = 0; x < Map.MaxX; x++)
            {
                for (int y = 0; y < Map.MaxY; y++)
                {
                    if (Map.TmpGrid[x, y] == CollisionID)
                    {
                        Vector3 ModelPos = Map.GetPositionCorr(x, y);

                        if (Vector3.Distance(ModelPos, ret) < 1.1f)
                        {
                            if (x > 2 && x < Map.MaxX - 2 && y > 2 && y < Map.MaxY - 2)
                            {//съедаем кольцо для такого же шарика
                                // Clears Grid, not TmpGrid; UpdateGapsAndStaticMesh runs after the
                                // loop.
                                Map.Grid[x, y] = BaseMap.CM_EMPTY;
                                Vector3 Dir = (transform.position + new Vector3(0f, 2f, 0f)) - ModelPos;

                                // Changes the material on the MIExpl prefab itself before it is
                                // instantiated.
                                MIExpl.gameObject.GetComponent<Renderer>().material = brickMat;
                                Destroy(Instantiate(MIExpl, transform.position, Quaternion.FromToRotation(Vector3.forward, Dir)), 5.0f);

                            }

                        }
                    }
                }
            }

            Map.UpdateGapsAndStaticMesh();

            AudioManager.instance.PlaySound(destroyWallClip, transform.position);
        }


        return ret;
    }

}
