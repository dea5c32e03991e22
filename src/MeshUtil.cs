/*
 * Builds a flat quad mesh of the given size that faces negative Z. It is offset so that the point
 * zero sits at the origin, and its UVs come from a texture rectangle.
 */
using UnityEngine;

public class MeshUtil
{
    public static Mesh createBox(Vector2 size, Vector2 zero, Rect textureCoords)
	{
		Vector3[] vertices = new Vector3[]
		{
			new Vector3(0f, 0f, 0f),
			new Vector3(0f, size.y, 0f),
			new Vector3(size.x, size.y, 0f),
			new Vector3(size.x, 0f, 0f)
		};
		for (int i = 0; i < vertices.Length; i++)
		{
			vertices[i].x -= zero.x;
			vertices[i].y -= zero.y;
		}
		// V is flipped as 1 minus y, so the bottom-left vertex samples the rectangle's yMax.
		Vector2[] uvs = new Vector2[]
		{
			new Vector2(textureCoords.xMin, 1f - textureCoords.yMax),
			new Vector2(textureCoords.xMin, 1f - textureCoords.yMin),
			new Vector2(textureCoords.xMax, 1f - textureCoords.yMin),
			new Vector2(textureCoords.xMax, 1f - textureCoords.yMax)
		};
		// The triangles 0-1-2 and 0-2-3 wind clockwise when seen from negative Z, which matches
		// the normals.
		int[] triangles = new int[]
		{
			0,
			1,
			2,
			0,
			2,
			3
		};
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		Vector3[] normals = new Vector3[]
		{
			new Vector3(0f, 0f, -1f),
			new Vector3(0f, 0f, -1f),
			new Vector3(0f, 0f, -1f),
			new Vector3(0f, 0f, -1f)
		};
		mesh.normals = normals;
		return mesh;
	}
}
