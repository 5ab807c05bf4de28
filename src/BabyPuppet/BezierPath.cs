/*
 * Builds a chain of cubic Bézier curves through a list of points and samples it with one path-wide
 * parameter. Interpolate turns the points into control points and stores the curve count.
 * CalculateBezierPoint then maps the path parameter onto one curve and evaluates it with
 * MathUtil.Bezier, so Interpolate must run before any sampling.
 */
using System.Collections.Generic;
using UnityEngine;
using SagoUtils;

namespace JaltaRen.BabyPuppet
{
	public class BezierPath
	{
		private List<Vector2> ControlPoints { get; set; }
		private int CurveCount { get; set; }

		public BezierPath()
		{
			ControlPoints = new List<Vector2>();	
		}

		/// <summary>
		/// Control points are laid out as anchor, handle, handle, anchor and so on, so n points
		/// give 3n-2 entries. Fewer than two points are padded in the caller's own list, which
		/// turns an empty or single-point input into a zero-length curve.
		/// </summary>
		public void Interpolate(List<Vector2> segmentPoints, float curvatureScale)
		{
			ControlPoints.Clear();
			
			if(segmentPoints.Count == 0)
			{
				segmentPoints.Add(Vector2.zero);
			}
			
			if(segmentPoints.Count == 1)
			{
				segmentPoints.Add(segmentPoints[0]);
			}
			
			for (int i = 0; i < segmentPoints.Count; i++) 
			{	
				Vector3 forward;
				Vector3 a, b, c, d, e;
				
				if(i == 0)
				{
					b = segmentPoints[i];
					c = segmentPoints[i + 1];
					forward = c - b;
					e = b + curvatureScale * forward;
					
					ControlPoints.Add(b);
					ControlPoints.Add(e);
				}
				
				else if(i == segmentPoints.Count-1)
				{
					a = segmentPoints[i - 1];
					b = segmentPoints[i];
					forward = b - a;
					d = b - curvatureScale * forward;
					
					ControlPoints.Add(d);
					ControlPoints.Add(b);
				}
				
				else
				{
					// Interior anchors use one tangent direction along their neighbours' chord,
					// which keeps the join smooth. Each handle's length is scaled by the distance
					// to that side's neighbour.
					a = segmentPoints[i - 1];
					b = segmentPoints[i];
					c = segmentPoints[i + 1];
					forward = (c - a).normalized;
					d = b - curvatureScale * forward * (b-a).magnitude;
					e = b + curvatureScale * forward * (c-b).magnitude;
					
					ControlPoints.Add(d);
					ControlPoints.Add(b);
					ControlPoints.Add(e);
				}
			}
			
			// For n points this is (3n-3)/3 = n-1 curves: 3 points give 7 control points and 2
			// curves.
			CurveCount = (ControlPoints.Count - 1) / 3;
		}

		public Vector2 CalculateBezierPoint(float tPath)
		{
			// The Min keeps tPath = 1 on the last curve instead of past it. With 2 curves and
			// tPath 0.6: floor(1.2) = 1, the range is 0.5 to 1, and the local t is 0.2.
			int curveIndex = Mathf.Min(Mathf.FloorToInt(tPath * CurveCount), CurveCount - 1);
			float minT = curveIndex / (CurveCount * 1f);
			float maxT = (curveIndex + 1) / (CurveCount * 1f);
			float tCurve = (tPath - minT) / (maxT - minT);
			return CalculateBezierPoint(curveIndex, tCurve);
		}
		
		
		private Vector2 CalculateBezierPoint(int curveIndex, float t)
		{
			// Neighbouring curves share an anchor, hence the stride of 3.
			int index = curveIndex * 3;
			Vector2 p0 = ControlPoints[index];
			Vector2 p1 = ControlPoints[index + 1];
			Vector2 p2 = ControlPoints[index + 2];
			Vector2 p3 = ControlPoints[index + 3];
			return MathUtil.Bezier(p0, p1, p2, p3, t);
		}
	}
}
