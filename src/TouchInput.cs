using UnityEngine;

/// <summary>
/// Steers the craft by touch: toward the touched point along the longer axis, or stops it when the
/// craft itself is touched.
/// </summary>
public class TouchInput : MonoBehaviour
{
    /// <summary>
    /// The point of the board under the last touch.
    /// </summary>
    public static Vector3 hitPoint;

    Player Xonix;

    void Start()
    {
        Xonix = GameObject.FindWithTag("Player").GetComponent<Player>();
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(0))
            return;

        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane board = new Plane(Vector3.up, Vector3.zero);
        float enter;
        if (!board.Raycast(ray, out enter))
            return;
        hitPoint = ray.GetPoint(enter);

        float dx = hitPoint.x - Xonix.transform.position.x;
        float dz = hitPoint.z - Xonix.transform.position.z;
        // A touch within the craft's own cell stops it.
        if (Mathf.Abs(dx) < 1.0f && Mathf.Abs(dz) < 1.0f)
            Xonix.AcceptMoveCmd("Stop");
        else if (Mathf.Abs(dx) > Mathf.Abs(dz))
            Xonix.AcceptMoveCmd(dx > 0 ? "Right" : "Left");
        else
            Xonix.AcceptMoveCmd(dz > 0 ? "Up" : "Down");
    }
}
