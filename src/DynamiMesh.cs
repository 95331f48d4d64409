/*
 * After GenerateMesh rebuilds the base mesh, moves the object to the origin and copies vel, Update
 * moves it at that velocity until y passes 2 × BaseMap.BoxHalfH, then clamps it there and stops.
 */
using UnityEngine;

public class DynamiMesh : StaticMesh
{

    public Vector3 vel ;
	private Vector3  tmpVel;

    // Update is called once per frame
    void Update()
    {


		 transform.position+= tmpVel*Time.deltaTime;
		if (transform.position.y >2.0f*BaseMap.BoxHalfH)
		{
		transform.position = new Vector3(transform.position.x,2.0f*BaseMap.BoxHalfH,transform.position.z);
		tmpVel.Set(0.0f,0.0f,0.0f);
		}


    }

    public virtual void GenerateMesh(int[,] Data, int xM, int yM,int Key)
    {

		base.GenerateMesh(Data,xM,yM,Key);

		tmpVel = vel;
		transform.position = new Vector3(0,0,0);
	
					

    }


}
