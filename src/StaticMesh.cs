using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flat top of the filled area: one quad, one unit square, for every cell equal to Key. It shares
/// GapMesh's mesh set-up and clearing.
/// </summary>
public class StaticMesh : GapMesh
{
    public virtual void GenerateMesh(int[,] Data, int xM, int yM, int Key)
    {
        Clear();
        if (Data == null) { return; }

        List<Vector3> vertexVectorList = new List<Vector3>();
        List<Vector3> normalsList = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();

        List<int> indexTriangles = new List<int>();

        int num = 0;
        for (int x = 0; x < xM; x++)
        {
            for (int y = 0; y < yM; y++)
            {
                if (Data[x, y] == Key)
                {
                    vertexVectorList.Add(new Vector3(x, 0, y)); vertexVectorList.Add(new Vector3(x, 0, y + 1));
                    vertexVectorList.Add(new Vector3(x + 1, 0, y)); vertexVectorList.Add(new Vector3(x + 1, 0, y + 1));
                    for (int i = 0; i < 4; i++) { normalsList.Add(Vector3.up); }
                    uvList.Add(new Vector2(0.0f, 0.0f)); uvList.Add(new Vector2(0.0f, 1.0f));
                    uvList.Add(new Vector2(1.0f, 0.0f)); uvList.Add(new Vector2(1.0f, 1.0f));

                    indexTriangles.AddRange(new List<int>() { num, num + 1, num + 2, num + 2, num + 1, num + 3 }); num += 4;
                }
            }
        }

        m.SetVertices(vertexVectorList);
        m.SetNormals(normalsList);
        m.SetUVs(0, uvList);
        m.SetTriangles(indexTriangles, 0);
    }
}
