/*
 * Eases the camera toward the Xonix position with x pulled halfway toward 32 and z halved, plus
 * offset; e.g. x 40 gives target x 36, and each frame covers 0.125 of the gap.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class GameCamera : MonoBehaviour {
    
        

	// Update is called once per frame
	void Update () {

		float c_x=Xonix.position.x-32.0f;
		Vector3 Des = new Vector3(32.0f+c_x*0.5f,Xonix.position.y,0.5f*Xonix.position.z) +offset;	
		Vector3 smoothedPos =Vector3.Lerp(transform.position,Des,smoothSpeed);
		
		transform.position = smoothedPos;
		
		
		
		}
		
		
		
        public Transform Xonix;
        public Vector3 offset;
        private float smoothSpeed = 0.125f;



}
