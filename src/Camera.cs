/*
 * Moves the camera after the Xonix transform each frame, easing toward a target whose x is pulled
 * toward 32 and whose z is scaled down, then adds a fading wobble that PrepareRotation starts.
 * Shake is a coroutine that eases toward a randomly jittered target each frame for the given
 * duration and then puts the camera back. Rotation is reset to the value captured in Start before
 * each wobble is applied, so the wobble never accumulates.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Player))]
public class Camera : MonoBehaviour {
    
public Quaternion originalRotationValue;

public void SetDistance(float Dist)
{
	DistScale = Dist;
}
    
        

	// Use this for initialization
	void Start () {
        originalRotationValue = transform.rotation;

    }

	
    public void  PrepareRotation()
    {
        // Restarts the wobble only when less than a second of it remains, so calls during a
        // running wobble leave it alone; a restart lasts 10 seconds, at full strength for the
        // first five.
        if (fade_time < 1.0f)
        {
			alfa = 0.0f ;
            fade_time = 10.0f;
        }
    }

    public IEnumerator Shake (float duration, float magnitude)
    {
		Vector3 originalPos =Xonix.position;
		Vector3 cameraPos =transform.position;
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1.0f, 1.0f) * magnitude;
            float z = Random.Range(-1.0f, 1.0f) * magnitude;

            Vector3 tmp = new Vector3(originalPos.x + x, originalPos.y, originalPos.z + z);
            elapsed += Time.deltaTime;

			float c_x=Xonix.position.x-32.0f;
			DistScale = 1.0f;
			Vector3 Des = new Vector3(32.0f+c_x*0.65f,tmp.y,0.35f*tmp.z) +offset*DistScale;	
			Vector3 smoothedPos =Vector3.Lerp(transform.position,Des,0.25f);
			
			transform.position = smoothedPos;

            yield return 0;
        }

		// Puts the camera back where it was when the shake began.
		transform.position = cameraPos;
    }



	// Update is called once per frame
	void Update () {



		float c_x=Xonix.position.x-32.0f;
		DistScale = 1.0f;
		// Example: Xonix at x 42 gives c_x 10 and a target x of 38.5, and each frame closes 0.125
		// of the remaining gap.
		Vector3 Des = new Vector3(32.0f+c_x*0.65f,Xonix.position.y,0.35f*Xonix.position.z) +offset*DistScale;	
		Vector3 smoothedPos =Vector3.Lerp(transform.position,Des,smoothSpeed);
		
		transform.position = smoothedPos;
		transform.rotation = originalRotationValue;

		alfa+=Time.deltaTime*1.5f;
		fade_time -=Time.deltaTime;
		if (fade_time < 0.0f)
		{
		 fade_time = 0;
		}

		float Power=1.0f;
		if (fade_time <= 5.0f)
		{
			// Power falls linearly from 1 with 5 seconds left to 0 at none, e.g. 2.5 seconds left
			// gives 0.5.
			Power= Mathf.Lerp(0,1,fade_time/5.0f);
		}

		transform.RotateAround(Vector3.forward,Mathf.Sin(alfa)*0.25f*Power);
		transform.RotateAround(Vector3.up,Mathf.Sin(alfa)*0.25f*Power);
		
 }



  public Transform Xonix;
  public Vector3 offset;
  private float smoothSpeed = 0.125f;
  private float DistScale;

  private float alfa;
  private float fade_time;


}
