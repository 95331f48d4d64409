/*
 * Builds a mesh of vertical wall quads, two units tall, along the borders between cells equal to
 * KeyEmpty and all other cells in Data. GenerateMesh clears the mesh, then makes three scans:
 * along rows for walls facing +z, and along columns for walls facing -x and +x. In each scan the
 * flag fl marks an open run, so neighbouring matching cells merge into one quad that is closed
 * when the run breaks. The collected vertices, normals, UVs and triangles are then written to m,
 * the mesh Start assigns to the MeshFilter.
 */
using System.Collections.Generic;
using UnityEngine;
public class GapMesh : MonoBehaviour
{

    public Mesh m;
    private MeshFilter mf;
    void Start()
    {

        // An m already created by Clear is kept, so a mesh generated before Start still ends up on
        // the filter.
        mf = GetComponent<MeshFilter>();
        if (m == null)
            m = new Mesh();
        mf.mesh = m;

    }

    public virtual void GenerateMesh(int[,] Data, int xM, int yM, int KeyEmpty, int KeyClose)
    {
		// The mesh is cleared even when Data is null, so null input leaves an empty mesh.
		Clear();
        if (Data == null) { return; }

        List<Vector3> vertexVectorList = new List<Vector3>();
        List<Vector3> normalsList = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();

        List<int> indexTriangles = new List<int>();
        
        int num = 0;

        bool fl = false;
        // First scan: a wall lies on the line z = y+1 where cell (x,y) is KeyEmpty and (x,y+1) is
        // not.
        for (int y = 1; y < yM - 1; y++)
        {
            // x runs to xM-1 while reading x+1, so Data needs at least xM+1 columns.
            for (int x = 1; x < xM; x++)
            {



                // Opens a run with a bottom and top vertex at the cell's left edge x.
                if ((Data[x, y] == KeyEmpty) && (Data[x, y + 1] != KeyEmpty) && !fl)
                {
                    vertexVectorList.Add(new Vector3(x, 0, y + 1)); vertexVectorList.Add(new Vector3(x, 2, y + 1));
                    normalsList.Add(new Vector3(0, 0, 1)); normalsList.Add(new Vector3(0, 0, 1));
                    uvList.Add(new Vector2(0.0f, 0.0f)); uvList.Add(new Vector2(1.0f, 0.0f));

                    fl = true;
                }

                if (fl)
                {
                    // Closes the run at x+1 once the next cell breaks the pattern; e.g. empty
                    // cells 3 to 6 of row 5 under a filled row 6, with cell (7,5) filled, give one
                    // quad from x 3 to x 7.
                    if ((Data[x + 1, y] != KeyEmpty) || (Data[x + 1, y + 1] == KeyEmpty))
                    {
                        vertexVectorList.Add(new Vector3(x+1, 0, y + 1)); vertexVectorList.Add(new Vector3(x+1, 2, y + 1));
                        normalsList.Add(new Vector3(0, 0, 1)); normalsList.Add(new Vector3(0, 0, 1));
                        // u runs across the height and v along the run, so the texture spans each
                        // quad once whatever its length.
                        uvList.Add(new Vector2(0.0f, 1.0f)); uvList.Add(new Vector2(1.0f, 1.0f));





                        // With num 0 this adds triangles (0,1,2) and (2,1,3) over the quad's four
                        // vertices; num then points at the next quad.
                        indexTriangles.AddRange(new List<int>() { num, num + 1, num + 2, num + 2, num + 1, num + 3 }); num += 4;
                        fl = false;
                    }
                }



            }


        }

        fl = false;
        // Second scan walks each column in y and places walls on the line at x+1 where cell (x,y)
        // is KeyEmpty and its +x neighbour is not, with normals facing -x.
        for (int x = 0; x < xM - 1; x++)
        {


            // y reaches yM-1 while reading y+1, so Data needs yM+1 rows; reaching y == yM-1 also
            // closes the quad.
            for (int y = 0; y < yM; y++)
            {
                if ((Data[x, y] == KeyEmpty) && (Data[x + 1, y] != KeyEmpty) && !fl)
                {
                    vertexVectorList.Add(new Vector3(x + 1, 0, y)); vertexVectorList.Add(new Vector3(x + 1, 2, y));
                    normalsList.Add(new Vector3(-1, 0, 0)); normalsList.Add(new Vector3(-1, 0, 0));
                    uvList.Add(new Vector2(0.0f, 0.0f)); uvList.Add(new Vector2(1.0f, 0.0f));

                    fl = true;
                }

                if (fl)
                {
                    if ((Data[x, y + 1] != KeyEmpty) || (Data[x + 1, y + 1] == KeyEmpty) || (y == (yM - 1)))
                    {
                        vertexVectorList.Add(new Vector3(x + 1, 0, y + 1)); vertexVectorList.Add(new Vector3(x + 1, 2, y + 1));
                        normalsList.Add(new Vector3(-1, 0, 0)); normalsList.Add(new Vector3(-1, 0, 0));
                        uvList.Add(new Vector2(0.0f, 1.0f)); uvList.Add(new Vector2(1.0f, 1.0f));





                        // The winding is reversed relative to the other two scans, e.g. (2,1,0)
                        // and (3,1,2) for num 0, so these quads face the opposite way.
                        indexTriangles.AddRange(new List<int>() { num+2, num + 1, num, num+3, num+1, num+2}); num += 4;
                        fl = false;
                    }
                }


            }

        }
        fl = false;
        // Third scan mirrors the second for a non-empty cell with a KeyEmpty +x neighbour, giving
        // walls with normals facing +x.
        for (int x = 0; x < xM - 1; x++)
        {
            for (int y = 0; y < yM; y++)
            {
                if ((Data[x, y] != KeyEmpty) && (Data[x + 1, y] == KeyEmpty) && !fl)
                {
                    vertexVectorList.Add(new Vector3(x + 1, 0, y)); vertexVectorList.Add(new Vector3(x + 1, 2, y));
                    normalsList.Add(new Vector3(1, 0, 0)); normalsList.Add(new Vector3(1, 0, 0));
                    uvList.Add(new Vector2(0.0f, 0.0f)); uvList.Add(new Vector2(1.0f, 0.0f));

                    fl = true;
                }

                if (fl)
                {
                    if ((Data[x, y + 1] == KeyEmpty) || (Data[x + 1, y + 1] != KeyEmpty) || (y == yM - 1))
                    {
                        vertexVectorList.Add(new Vector3(x + 1, 0, y + 1)); vertexVectorList.Add(new Vector3(x + 1, 2, y + 1));
                        normalsList.Add(new Vector3(1, 0, 0)); normalsList.Add(new Vector3(1, 0, 0));
                        uvList.Add(new Vector2(0.0f, 1.0f)); uvList.Add(new Vector2(1.0f, 1.0f));






                        indexTriangles.AddRange(new List<int>() { num, num + 1, num + 2, num + 2, num + 1, num + 3 }); num += 4;
                        fl = false;
                    }
                }

            }

        }

        // Vertices are set before triangles, since the triangle indices must refer to vertices the
        // mesh already has.
        m.SetVertices(vertexVectorList);
        m.SetNormals(normalsList);
        m.SetUVs(0, uvList);
        m.SetTriangles(indexTriangles, 0);





    }

    // Update is called once per frame
    void Update()
    {



    }
    /// <summary>
    /// Empties m or creates it when missing, so GenerateMesh always has a mesh to fill.
    /// </summary>
    public virtual void Clear()
    {
		if (m != null)
		{	
		m.Clear();}
		else
		{
		m = new Mesh();
		}

	}





}
