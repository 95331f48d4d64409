using UnityEngine;

/// <summary>
/// One cube of the craft's trail. An enemy touching it flags it; Player.VisualMarkAsDestroyed
/// then spreads the flag along the trail.
/// </summary>
public class WayPoint : MonoBehaviour
{
    public bool flag = false;

    public void SetFlagged()
    {
        flag = true;
    }

    public void SetDestroyed()
    {
        GetComponent<Renderer>().enabled = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("EnemyTag"))
        {
            SetFlagged();
            SetDestroyed();
        }
    }
}
