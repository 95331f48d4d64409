/*
 * Moves an enemy cell by cell across a grid, keeping one direction for a random number of steps
 * before picking a different one, and turning inward near the grid edges. Its position eases
 * between cell centres at a rate scaled by Player.EnemySpeed.Value. CollisionWithMap clears the
 * cells just ahead of it to BaseMap.CM_EMPTY, spawns an effect, plays a sound and rebuilds the map
 * meshes when any cell was cleared.
 */
using UnityEngine;


public class Harvester : Balls
{



	public int[,] Grid;
	public AudioClip destrMapClip;

	public  Material brickMat;
	public AudioClip tmpClip;

	public Transform mdlKnifes;
	private Vector2Int currentXY;

	private bool StepFinished;
	private float lTime;

	/// <summary>
	/// The four axis directions in the order +x, -x, +y, -y on the grid; Index selects one.
	/// </summary>
	private Vector2Int[] Dir = new Vector2Int[]{new Vector2Int(1,0),new Vector2Int(-1,0),new Vector2Int(0,1),new Vector2Int(0,-1)};

	private int Index;
	private int StepsLeft;

	public  GameObject MIExpl;

	public void SetStartXY(int x, int y)
	{
		currentXY = new Vector2Int(x,y);
	}

	private int dx;
	private int dy;

	void Start () {
	InfinitMass = true;
	affectFilling = true;

	// Index is set to -x first, and the while loop in ChangeDirection then always picks a
	// different direction.
	Index = 1;
	dx = Dir[Index].x;
	dy = Dir[Index].y;
	ChangeDirection();
}

	private void ChangeDirection()
	{
	 lTime=0;
	StepFinished=false;

	int tmp =Index;
	// Random.Range with ints excludes the upper bound, so a leg lasts 10 to 49 steps and Index is
	// 0 to 3.
	StepsLeft = Random.Range(10,50);
	while (Index == tmp)
	{
	 Index = Random.Range(0,4);
	}
	 dx = Dir[Index].x;
	 dy = Dir[Index].y;

	}

	private void NextStep()
	{
	 lTime=0;
	}

	public Vector3 GetPositionCorr( int x, int y)
	{
		// Maps a grid cell to its centre in world space, e.g. cell (3,4) to (3.5, 0, 4.5).
		return new Vector3(x+0.5f,0,y+0.5f);
	}



	public override void OnCollision()
	{
		
			AudioManager.instance.PlaySound(tmpClip,transform.position);
			// Resetting lTime restarts the current step from the cell centre it left.
			lTime = 0;
	}



	// Update is called once per frame
	public virtual void Update () {
	
		mdlKnifes.transform.RotateAround(new Vector3(0.0f,1.0f,0.0f),Time.deltaTime*5f);

		Vector3 posA = GetPositionCorr(currentXY.x,currentXY.y);
		Vector3 posB = GetPositionCorr(currentXY.x+dx,currentXY.y+dy);

		velocity =posB - posA;
		velocity.Normalize();
		// At EnemySpeed.Value 1 the rate is 2.75 per second, so one cell takes about 0.36 seconds.
		lTime+=Time.deltaTime*2.75f *Player.EnemySpeed.Value;

		transform.position = Vector3.Lerp(posA,posB,lTime);
		if (lTime>1.0f)
		{
			// Snapping to posB keeps an lTime overshoot from carrying the object past the target
			// cell.
			transform.position = posB;
			lTime = 0;
			currentXY.x+=dx;
			currentXY.y+=dy;



             // Near the edges the direction is forced inward: x at most 3 gives +x, x at least 60
             // gives -x, and y at most 3 or at least 44 likewise; later checks win at corners.
             if (currentXY.x-1 <= 2) {dx=1;dy=0;}
             if (currentXY.x+1 >= 61) {dx=-1;dy=0;}
             if (currentXY.y-1 <= 2) {dy=1;dx=0;}
			 if (currentXY.y+1 >= 45)  {dy=-1;dx=0;}

			StepsLeft --;
				if (StepsLeft <=0 )
				{ChangeDirection();}
		}

	}





public override Vector3 CollisionWithMap(BaseMap Map)
{
	// The returned vector is always (-1,-1,-1); the real effect is the change to Map.Grid.
	Vector3 vel = new Vector3 (-1,-1,-1);
		bool fl = false;
		if (dx==0)
		{
            // Moving along z clears a three-cell row across the path ahead and sets those cells to
            // CM_EMPTY.
            if (Map.Grid[currentXY.x - 1, currentXY.y + dy] != BaseMap.CM_EMPTY) { fl = true; Map.Grid[currentXY.x - 1, currentXY.y + dy] = BaseMap.CM_EMPTY;}
            if (Map.Grid[currentXY.x, currentXY.y + dy] != BaseMap.CM_EMPTY) { fl = true; Map.Grid[currentXY.x, currentXY.y + dy] = BaseMap.CM_EMPTY;}
            if (Map.Grid[currentXY.x + 1, currentXY.y + dy] != BaseMap.CM_EMPTY) { fl = true;  Map.Grid[currentXY.x + 1, currentXY.y + dy] = BaseMap.CM_EMPTY;}
    		if (fl)
			{
			// The material is set on MIExpl itself before it is copied, so the spawned effect uses
			// brickMat; the copy is turned to face up and destroyed after 7 seconds.
			MIExpl.gameObject.GetComponent<Renderer>().material = brickMat;

			Destroy( Instantiate(MIExpl,transform.position+Vector3.up*2,Quaternion.FromToRotation(Vector3.forward,Vector3.up)),7);
			AudioManager.instance.PlaySound(destrMapClip,transform.position);


			}
			if (fl){Map.UpdateAllMeshes();}
		}

		fl = false;

		if (dy==0)
		{
            // Moving along x clears the three cells in column x+dx, from y-1 to y+1.
            if (Map.Grid[currentXY.x+dx, currentXY.y-1] != BaseMap.CM_EMPTY) { fl = true; Map.Grid[currentXY.x + dx, currentXY.y-1] = BaseMap.CM_EMPTY; }
            if (Map.Grid[currentXY.x+dx,  currentXY.y] != BaseMap.CM_EMPTY) { fl = true; Map.Grid[currentXY.x+dx,  currentXY.y] = BaseMap.CM_EMPTY; }
            if (Map.Grid[currentXY.x+dx,  currentXY.y+1] != BaseMap.CM_EMPTY) { fl = true; Map.Grid[currentXY.x+dx,  currentXY.y+1] = BaseMap.CM_EMPTY; }
    		if (fl)
			{
			MIExpl.gameObject.GetComponent<Renderer>().material = brickMat;

			Destroy( Instantiate(MIExpl,transform.position+Vector3.up*2,Quaternion.FromToRotation(Vector3.forward,Vector3.up)),7);
			AudioManager.instance.PlaySound(destrMapClip,transform.position);
			}

			if (fl){Map.UpdateAllMeshes();}
		}
	return vel;
}





}
