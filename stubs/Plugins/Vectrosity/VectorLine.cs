// Stand-in for Vectrosity's VectorLine: keeps points, colour, width and canvas settings; draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }
	public enum Joins { None, Weld }

	public class VectorLine
	{
		public static readonly List<Canvas> canvases = new List<Canvas>();
		static Canvas s_canvas3D;

		public static Canvas canvas3D
		{
			get { if (s_canvas3D == null) s_canvas3D = new GameObject("VectorCanvas3D").AddComponent<Canvas>(); return s_canvas3D; }
		}

		public static void SetCamera3D(Camera camera) { canvas3D.worldCamera = camera; }

		public static void SetCanvasCamera(Camera camera, int id)
		{
			while (canvases.Count <= id) canvases.Add(null);
			if (canvases[id] == null) canvases[id] = new GameObject("VectorCanvas" + id).AddComponent<Canvas>();
			canvases[id].worldCamera = camera;
		}

		/// <summary>
		/// Only marks the line inactive and clears the reference; no GameObject is destroyed,
		/// unlike Vectrosity, which removes the line's object.
		/// </summary>
		public static void Destroy(ref VectorLine line) { if (line != null) line.active = false; line = null; }

		public string name;
		public List<Vector2> points2;
		public List<Vector3> points3;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public Color color = Color.white;
		public bool active = true;
		public int canvasID;

		VectorLine(string name, Material material, float width, LineType type, Joins joins)
		{
			this.name = name; this.material = material; lineWidth = width; lineType = type; this.joins = joins;
		}
		public VectorLine(string name, List<Vector2> points, Material material, float width, LineType type, Joins joins) : this(name, material, width, type, joins) { points2 = points; }
		public VectorLine(string name, List<Vector3> points, Material material, float width, LineType type, Joins joins) : this(name, material, width, type, joins) { points3 = points; }
		public VectorLine(string name, Vector3[] points, Material material, float width, LineType type, Joins joins = Joins.None) : this(name, material, width, type, joins) { points3 = new List<Vector3>(points); }

		public void SetWidth(float width) { lineWidth = width; }
		/// <summary>
		/// Both draw calls are empty here, whereas Vectrosity builds the line's mesh on its canvas.
		/// </summary>
		public void Draw() { }
		public void Draw3D() { }
	}
}
