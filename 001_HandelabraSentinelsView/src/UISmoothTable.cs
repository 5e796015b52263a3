/*
 * A table whose layout moves children with a spring animation in play mode instead of snapping
 * them. Reposition runs lazy init, lays the children out in a grid sized by each child's bounds,
 * optionally keeps the table inside its panel, and then raises onReposition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.Sentinels.View {
	public class UISmoothTable : UITable {

        /// <summary>
        /// When true, we'll add a spring position to the children in this table, giving a smoothed out look when position changes
        /// </summary>
        public bool animateSmoothly = true;

		public override void Reposition ()
		{
			// Init runs at most once, only in play mode and only while the table is active.
			if (UnityEngine.Application.isPlaying && !mInitDone && NGUITools.GetActive(this)) Init();

			mReposition = false;
			Transform myTrans = transform;
			List<Transform> ch = GetChildList();

			if (ch.Count > 0)
			{
				RepositionVariableSizeSmooth(ch);
			}

			if (keepWithinPanel && mPanel != null)
			{
				mPanel.ConstrainTargetToBounds(myTrans, true);
				UIScrollView drag = mPanel.GetComponent<UIScrollView>();
				if (drag != null) drag.UpdateScrollbars(true);
			}

			// Notify the widgets that the positions have been updated
			if (this.onReposition != null) this.onReposition();
		}

		/// <summary>
		/// Two passes over the children: the first measures each child and builds per-column and
		/// per-line bounds, and the second places each child from those bounds. For example, 5
		/// children with columns 2 give cols = 5/2+1 = 3 and rows = 2, so bounds is 3 by 2, indexed
		/// [line, column]. With columns 0 there is a single line holding every child.
		/// </summary>
		protected void RepositionVariableSizeSmooth (List<Transform> children)
		{
			float xOffset = 0f;
			float yOffset = 0f;
			int cols = (columns > 0) ? children.Count / columns + 1 : 1;
			int rows = (columns > 0) ? columns : children.Count;

			UnityEngine.Bounds[,] bounds = new UnityEngine.Bounds[cols, rows];
			UnityEngine.Bounds[] boundsRows = new UnityEngine.Bounds[rows];
			UnityEngine.Bounds[] boundsCols = new UnityEngine.Bounds[cols];

			int x = 0;
			int y = 0;
			
			List<UIIgnoreOnReposition> ignoringObjects = new List<UIIgnoreOnReposition>();
			for (int i2 = 0, lim2 = children.Count; i2 < lim2; i2++) {
				// Widgets marked to be ignored are deactivated during measuring so they don't
				// enlarge any bounds, and they are re-enabled after placement.
				UIIgnoreOnReposition[] igs = children[i2].GetComponentsInChildren<UIIgnoreOnReposition>();
				foreach (UIIgnoreOnReposition ig in igs) {
					ignoringObjects.Add (ig);
					ig.gameObject.SetActive(false);
				}
			}

			for (int i = 0, imax = children.Count; i < imax; ++i)
			{
				UnityEngine.Transform t = children[i];
				UnityEngine.Bounds b;

				// Inactive widgets count toward the bounds only when hideInactive is false.
				b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);

                UnityEngine.Vector3 localScale = t.localScale;
                b.min = UnityEngine.Vector3.Scale(b.min, localScale);
                b.max = UnityEngine.Vector3.Scale(b.max, localScale);

                // boundsRows is indexed by column and boundsCols by line, so each one grows to
                // span a whole column or a whole line.
                bounds[y, x] = b;
				boundsRows[x].Encapsulate(b);
				boundsCols[y].Encapsulate(b);

				if (++x >= columns && columns > 0)
				{
					x = 0;
					++y;
				}
			}

			x = 0;
			y = 0;

			for (int i = 0, imax = children.Count; i < imax; ++i)
			{
				UnityEngine.Transform t = children[i];
				UnityEngine.Bounds b = bounds[y, x];
				UnityEngine.Bounds br = boundsRows[x];
				UnityEngine.Bounds bc = boundsCols[y];
				
				UnityEngine.Vector3 pos = t.localPosition;
				// These two lines reduce to xOffset - br.min.x + padding.x, which places the left
				// edge of the column's bounds at xOffset plus padding.
				pos.x = xOffset + b.extents.x - b.center.x;
				pos.x += b.min.x - br.min.x + padding.x;
				
				if (direction == Direction.Down)
				{
					// The child's top is placed at -yOffset and then shifted down by half the gap
					// between its height and the line's height, which centres it vertically in the
					// line, less padding.
					pos.y = -yOffset - b.extents.y - b.center.y;
					pos.y += (b.max.y - b.min.y - bc.max.y + bc.min.y) * 0.5f - padding.y;
				}
				else
				{
					pos.y = yOffset + (b.extents.y - b.center.y);
					pos.y -= (b.max.y - b.min.y - bc.max.y + bc.min.y) * 0.5f - padding.y;
				}
				// Advances by the column's full width plus padding on both sides, so each column
				// in a line has a fixed width.
				xOffset += br.max.x - br.min.x + padding.x * 2f;
				
				if (this.animateSmoothly && UnityEngine.Application.isPlaying)
				{
					// Spring strength 15 moves the child toward pos over time, and the scroll view
					// is updated while it moves.
					SpringPosition.Begin(t.gameObject, pos, 15f).updateScrollView = true;
				}
				else
				{
					t.localPosition = pos;
				}

				if (++x >= columns && columns > 0)
				{
					x = 0;
					++y;
					// On a line wrap, x restarts at the left and yOffset grows by the finished
					// line's height plus twice the padding.
					xOffset = 0f;
					yOffset += bc.size.y + (padding.y * 2f);
				}
			}

			// Re-enable the ignored widgets
			foreach (UIIgnoreOnReposition ig in ignoringObjects) {
				ig.gameObject.SetActive(true);
			}
		}
	}
}
