/*
 * Builds a WPF PathGeometry that approximates a canonical spline through a point list, drawn as
 * straight PolyLineSegment samples. CreateSpline picks four neighbouring points and two tensions
 * for each span, and Segment evaluates that span's cubic and appends samples to the one shared
 * segment.
 */
namespace Welvarix.Controls {
	using System;
	using System.Windows;
	using System.Windows.Media;
	public static class CanonicalSplineHelper {
		public static PathGeometry CreateSpline(PointCollection pts, double tension, DoubleCollection tensions, bool isClosed, bool isFilled, double tolerance) {
			if (pts == null || pts.Count < 1) return null;
			PolyLineSegment seg = new PolyLineSegment();
			PathFigure fig = new PathFigure();
			fig.IsClosed = isClosed;
			fig.IsFilled = isFilled;
			fig.StartPoint = pts[0];
			fig.Segments.Add(seg);
			PathGeometry pth = new PathGeometry();
			pth.Figures.Add(fig);
			// A single point gives a figure with only a start point and no segment points.
			if (pts.Count < 2) return pth;
			else if (pts.Count == 2) {
				if (!isClosed) {
					// Repeating each endpoint makes both tangents tension times (pts[1] - pts[0]),
					// so an open two-point curve comes out straight.
					Segment(seg.Points, pts[0], pts[0], pts[1], pts[1], tension, tension, tolerance);
				} else {
					Segment(seg.Points, pts[1], pts[0], pts[1], pts[0], tension, tension, tolerance);
					Segment(seg.Points, pts[0], pts[1], pts[0], pts[1], tension, tension, tolerance);
				}
			} else {
				bool isEach = tensions != null && tensions.Count > 0;
				for (int idx = 0; idx < pts.Count; idx += 1) {
					// Per-point tensions wrap by modulo. With 2 tensions and 5 points, t1 runs
					// 0,1,0,1,0 through the list.
					double t1 = isEach ? tensions[idx % tensions.Count] : tension;
					double t2 = isEach ? tensions[(idx + 1) % tensions.Count] : tension;
					if (idx == 0) {
						Segment(seg.Points, isClosed ? pts[pts.Count - 1] : pts[0], pts[0], pts[1], pts[2], t1, t2, tolerance);
					} else if (idx == pts.Count - 2) {
						Segment(seg.Points, pts[idx - 1], pts[idx], pts[idx + 1], isClosed ? pts[0] : pts[idx + 1], t1, t2, tolerance);
					} else if (idx == pts.Count - 1) {
						if (isClosed) {
							Segment(seg.Points, pts[idx - 1], pts[idx], pts[0], pts[1], t1, t2, tolerance);
						}
					} else {
						Segment(seg.Points, pts[idx - 1], pts[idx], pts[idx + 1], pts[idx + 2], t1, t2, tolerance);
					}
				}
			}
			return pth;
		}
		static void Segment(PointCollection points, Point pt0, Point pt1, Point pt2, Point pt3, double T1, double T2, double tolerance) {
			//计算系数
			double a = T1 * (pt2.X - pt0.X);
			double b = T1 * (pt2.Y - pt0.Y);
			double c = T2 * (pt3.X - pt1.X);
			double d = T2 * (pt3.Y - pt1.Y);
			// This is a Hermite cubic in power form. It gives pt1 at t = 0 and pt2 at t = 1, with
			// tangent (a,b) at pt1 and (c,d) at pt2, each being the tension times the chord
			// between that point's neighbours.
			double cX3 = a + c + (2.0 * pt1.X) - (2.0 * pt2.X);
			double cY3 = b + d + (2.0 * pt1.Y) - (2.0 * pt2.Y);
			double cX2 = (-2.0 * a) - c - (3.0 * pt1.X) + (3.0 * pt2.X);
			double cY2 = (-2.0 * b) - d - (3.0 * pt1.Y) + (3.0 * pt2.Y);
			double cX = a;
			double cY = b;
			double dX = pt1.X;
			double dY = pt1.Y;
			// The sample count is the span's Manhattan length divided by tolerance. From (0,0) to
			// (3,4) with tolerance 1, nStep is 7 and six points are added at t = 1/6 ... 1. t = 0
			// is skipped because the previous span's end already supplies pt1, and an nStep of 1
			// or less adds nothing.
			int nStep = (int)((Math.Abs(pt1.X - pt2.X) + Math.Abs(pt1.Y - pt2.Y)) / tolerance);
			for (int i = 1; i < nStep; i += 1) {
				//计算点坐标
				double t = (double)i / (double)(nStep - 1);
				Point pt = new Point((cX3 * t * t * t) + (cX2 * t * t) + (cX * t) + dX,
									 (cY3 * t * t * t) + (cY2 * t * t) + (cY * t) + dY);
				points.Add(pt);
			}
		}
	}
}
