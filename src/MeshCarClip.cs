/*
 * Builds a flat mesh once from 66 outline points (0–65) and five frame points (66–70) far outside
 * them. The triangles are five fans, each running from one frame point to a run of consecutive
 * outline points, joined by bridge triangles into one index list. The fan loops use the array slot
 * index modulo 3 to decide which corner of a triangle they write, so each fan must start at a slot
 * that is a multiple of 3 (0, 27, 78, 123 and 153 here).
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshCarClip : MonoBehaviour 
{
	void Update () {
		// Disabling first means the build runs only once per enable, and ExecuteInEditMode makes
		// it run in the editor as well.
		enabled = false;
	
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;

		// Slots 0–65 hold the outline in order, with x from 13 to 469 and y from -240 to 90.
		Vector3[] vertices = new Vector3[71];
		vertices[0] = new Vector3(89, 82, 0);
		vertices[1] = new Vector3(64, 74, 0);
		vertices[2] = new Vector3(43, 58, 0);
		vertices[3] = new Vector3(33, 41, 0);
		vertices[4] = new Vector3(23, 17, 0);
		vertices[5] = new Vector3(18, -5, 0);
		vertices[6] = new Vector3(15, -24, 0);
		vertices[7] = new Vector3(13, -46, 0);
		vertices[8] = new Vector3(14, -66, 0);
		vertices[9] = new Vector3(13, -82, 0);
		vertices[10] = new Vector3(15, -98, 0);
		vertices[11] = new Vector3(20, -116, 0);
		vertices[12] = new Vector3(26, -131, 0);
		vertices[13] = new Vector3(37, -143, 0);
		vertices[14] = new Vector3(50, -151, 0);
		vertices[15] = new Vector3(64, -162, 0);
		vertices[16] = new Vector3(68, -176, 0);
		vertices[17] = new Vector3(74, -192, 0);
		vertices[18] = new Vector3(83, -206, 0);
		vertices[19] = new Vector3(94, -217, 0);
		vertices[20] = new Vector3(109, -228, 0);
		vertices[21] = new Vector3(128, -237, 0);
		vertices[22] = new Vector3(145, -239, 0);
		vertices[23] = new Vector3(164, -240, 0);
		vertices[24] = new Vector3(185, -235, 0);
		vertices[25] = new Vector3(204, -228, 0);
		vertices[26] = new Vector3(222, -213, 0);
		vertices[27] = new Vector3(232, -195, 0);
		vertices[28] = new Vector3(239, -175, 0);
		vertices[29] = new Vector3(258, -175, 0);
		vertices[30] = new Vector3(275, -175, 0);
		vertices[31] = new Vector3(290, -176, 0);
		vertices[32] = new Vector3(291, -191, 0);
		vertices[33] = new Vector3(297, -206, 0);
		vertices[34] = new Vector3(306, -219, 0);
		vertices[35] = new Vector3(321, -231, 0);
		vertices[36] = new Vector3(336, -237, 0);
		vertices[37] = new Vector3(356, -240, 0);
		vertices[38] = new Vector3(378, -235, 0);
		vertices[39] = new Vector3(396, -220, 0);
		vertices[40] = new Vector3(410, -201, 0);
		vertices[41] = new Vector3(416, -182, 0);
		vertices[42] = new Vector3(415, -169, 0);
		vertices[43] = new Vector3(435, -164, 0);
		vertices[44] = new Vector3(454, -154, 0);
		vertices[45] = new Vector3(466, -138, 0);
		vertices[46] = new Vector3(469, -116, 0);
		vertices[47] = new Vector3(468, -90, 0);
		vertices[48] = new Vector3(466, -65, 0);
		vertices[49] = new Vector3(458, -46, 0);
		vertices[50] = new Vector3(445, -29, 0);
		vertices[51] = new Vector3(426, -22, 0);
		vertices[52] = new Vector3(404, -9, 0);
		vertices[53] = new Vector3(382, -3, 0);
		vertices[54] = new Vector3(357, 5, 0);
		vertices[55] = new Vector3(342, 16, 0);
		vertices[56] = new Vector3(328, 32, 0);
		vertices[57] = new Vector3(313, 52, 0);
		vertices[58] = new Vector3(291, 68, 0);
		vertices[59] = new Vector3(270, 78, 0);
		vertices[60] = new Vector3(244, 83, 0);
		vertices[61] = new Vector3(220, 87, 0);
		vertices[62] = new Vector3(193, 90, 0);
		vertices[63] = new Vector3(170, 90, 0);
		vertices[64] = new Vector3(145, 89, 0);
		vertices[65] = new Vector3(121, 88, 0);

		// Frame points: 66 top-left, 67 bottom-left, 68 bottom-middle, 69 bottom-right, 70
		// top-right, spanning x ±1760 and y ±1440.
		vertices[66] = new Vector3(-1760, 1440, 0);
		vertices[67] = new Vector3(-1760, -1440, 0);
		vertices[68] = new Vector3(0, -1440, 0);
		vertices[69] = new Vector3(1760, -1440, 0);
		vertices[70] = new Vector3(1760, 1440, 0);
		// Vertices are assigned before triangles because Unity rejects a triangle list that
		// indexes past the mesh's current vertex count.
		mesh.vertices = vertices;

		// (71 + 2) * 3 = 219 slots; the code writes 72 triangles (216 slots), so the last three
		// keep their default 0.
		int[] triangles = new int[(vertices.Length+2) * 3];

		int fanStart = 0;
		int fanEnd = 24;
		int vertIdx = 0;
		// Loop 1
		// V0
		vertIdx--;
		// vertIdx starts one below the first outline point because the apex step increments it
		// before the edge is written, and the inner ++i consumes the third slot. Traced: slots
		// 0–23 become (66,0,1) through (66,7,8), eight triangles, leaving vertIdx at 7.
		for (int i = fanStart; i < fanEnd; i++) 
		{
			if(i % 3 == 0)
			{
				triangles[i] = 66;
				vertIdx += 1;
			}
			else
			{
				triangles[i] = vertIdx;
				if (++i < fanEnd)
				{
					triangles[i] = vertIdx + 1;
				}
			}
		}

		// Bridge (67,66,7) links the left frame edge to outline point 7.
		triangles[fanEnd++] = 67;
		triangles[fanEnd++] = 66;
		triangles[fanEnd++] = 7;



		// Loop2
		// V1
		fanStart = fanEnd;
		// 48 slots give 16 triangles from 67, (67,7,8) through (67,22,23); every span is a
		// multiple of 3, so the ++i < fanEnd guard never cuts a triangle short.
		fanEnd += 48;

		vertIdx--;
		for (int i = fanStart; i < fanEnd; i++) 
		{
			if(i % 3 == 0)
			{
				triangles[i] = 67;
				vertIdx += 1;
			}
			else
			{
				triangles[i] = vertIdx;
				if (++i < fanEnd)
				{
					triangles[i] = vertIdx + 1;
				}
			}
		}
		// Raising vertIdx to 23 here, with the decrement before the next loop, makes the next fan
		// start at edge (23,24); the bridge below is (68,67,23).
		vertIdx++;
		triangles[fanEnd++] = 68;
		triangles[fanEnd++] = 67;
		triangles[fanEnd++] = 23;


		// Loop3
		// V2
		fanStart = fanEnd;
		// 14 triangles from 68: (68,23,24) through (68,36,37).
		fanEnd += 42;

		vertIdx--;
		for (int i = fanStart; i < fanEnd; i++) 
		{
			if(i % 3 == 0)
			{
				triangles[i] = 68;
				vertIdx += 1;
			}
			else
			{
				triangles[i] = vertIdx;
				if (++i < fanEnd)
				{
					triangles[i] = vertIdx + 1;
				}
			}
		}
		vertIdx++;
		triangles[fanEnd++] = 69;
		triangles[fanEnd++] = 68;
		triangles[fanEnd++] = 37;



		// Loop4
		// V3
		fanStart = fanEnd;
		// 9 triangles from 69: (69,37,38) through (69,45,46).
		fanEnd += 27;

		vertIdx--;
		for (int i = fanStart; i < fanEnd; i++) 
		{
			if(i % 3 == 0)
			{
				triangles[i] = 69;
				vertIdx += 1;
			}
			else
			{
				triangles[i] = vertIdx;
				if (++i < fanEnd)
				{
					triangles[i] = vertIdx + 1;
				}
			}
		}
		vertIdx++;
		triangles[fanEnd++] = 70;
		triangles[fanEnd++] = 69;
		triangles[fanEnd++] = 46;


		// Loop5
		// V4
		fanStart = fanEnd;
		// 19 triangles from 70: (70,46,47) through (70,64,65).
		fanEnd += 57;

		vertIdx--;
		for (int i = fanStart; i < fanEnd; i++) 
		{
			if(i % 3 == 0)
			{
				triangles[i] = 70;
				vertIdx += 1;
			}
			else
			{
				triangles[i] = vertIdx;
				if (++i < fanEnd)
				{
					triangles[i] = vertIdx + 1;
				}
			}
		}
		vertIdx++;
		// (70,65,0) closes the outline back to point 0 and (70,0,66) spans the top edge to the
		// top-left corner.
		triangles[fanEnd++] = 70;
		triangles[fanEnd++] = 65;
		triangles[fanEnd++] = 0;
		triangles[fanEnd++] = 70;
		triangles[fanEnd++] = 0;
		triangles[fanEnd++] = 66;

		mesh.triangles = triangles;
	}
}
