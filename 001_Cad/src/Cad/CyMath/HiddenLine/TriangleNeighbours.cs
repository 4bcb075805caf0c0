using System;
using System.Collections.Generic;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;

namespace Cad.CyMath.HiddenLine
{
	/// <summary>
	/// Marks the edges that triangles of one mesh share with a neighbour lying (nearly) in the same surface, so
	/// that hidden line output draws creases, outlines and silhouettes but not the triangulation.
	/// </summary>
	public static class TriangleNeighbours
	{
		/// <summary>Neighbours whose normals differ by less than this (radians) join smoothly.</summary>
		public const double SmoothAngle = 20 * Math.PI / 180;

		/// <summary>Sets the flag of every edge shared by two triangles of the list that join smoothly; clears the others.</summary>
		public static void FindNeighbours(Triangle3List triangles)
		{
			Dictionary<string, List<KeyValuePair<Triangle3, int>>> edges = new Dictionary<string, List<KeyValuePair<Triangle3, int>>>();
			foreach (Triangle3 t in triangles)
			{
				t.neighbourFlags = 0;
				Vector3[] p = { t.p1, t.p2, t.p3 };
				for (int i = 0; i < 3; i++)
				{
					string a = Key(p[i]), b = Key(p[(i + 1) % 3]), k = string.CompareOrdinal(a, b) < 0 ? a + "|" + b : b + "|" + a;
					if (!edges.TryGetValue(k, out List<KeyValuePair<Triangle3, int>> l)) edges[k] = l = new List<KeyValuePair<Triangle3, int>>();
					l.Add(new KeyValuePair<Triangle3, int>(t, i));
				}
			}
			foreach (List<KeyValuePair<Triangle3, int>> l in edges.Values)
				for (int i = 0; i < l.Count; i++)
					for (int j = i + 1; j < l.Count; j++)
						if (l[i].Key.Normal.GetAngleTo(l[j].Key.Normal) < SmoothAngle)
						{
							l[i].Key.neighbourFlags |= 1 << l[i].Value;
							l[j].Key.neighbourFlags |= 1 << l[j].Value;
						}
		}

		/// <summary>Whether edge i (0: p1-p2, 1: p2-p3, 2: p3-p1) joins a neighbour smoothly.</summary>
		public static bool TriangleGetFlag(Triangle3 t, int i) { return (t.neighbourFlags & (1 << i)) != 0; }

		static string Key(Vector3 v) { return $"{Math.Round(v.x, 6)},{Math.Round(v.y, 6)},{Math.Round(v.z, 6)}"; }
	}
}
