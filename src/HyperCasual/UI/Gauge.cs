/*
 * Sizes a bar RectTransform to a fraction of its parent and sets an optional text label. The
 * parent is read lazily from the bar and cached until UpdateParent clears it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
	[ExecuteInEditMode]
	public class Gauge : MonoBehaviour
	{
		[SerializeField] RectTransform bar;
		[SerializeField] Text label;

		RectTransform _parent;
		[SerializeField] [Range(0f, 1f)] float ratio = 1f;

		/// <summary>
		/// Fills the cache only while it is empty and the bar has a parent; otherwise it returns
		/// the cached value, which may be null.
		/// </summary>
		RectTransform parent
		{
			get
			{
				if(_parent == null && bar != null && bar.parent != null)
				{
					_parent = bar.parent as RectTransform;
				}
				return _parent;
			}
		}

		public void UpdateParent()
		{
			_parent = null;
		}

		public float GetRatio()
		{
			return ratio;
		}

		public void SetRatio(float ratio)
		{
			// The ratio is clamped to 0..1 and stored even without a bar. For example, with a
			// parent 200 wide, ratio 0.25 gives width 50, and ratio 1.3 is clamped to 1, giving
			// 200.
			this.ratio = Mathf.Clamp01(ratio);
			if(bar == null)
			{
				return;
			}

			var parentSize = parent.GetSize();
			var h = bar.GetHorizontalPivot();
			if(h == UIExtensions.HorizontalEdge.Left || h == UIExtensions.HorizontalEdge.Right)
			{
				bar.SetDeltaWidth(parentSize.x * this.ratio);
				return;
			}

			// The axis follows the bar's pivot. If the pivot sits on neither a left/right nor a
			// top/bottom edge, the bar keeps its size.
			var v = bar.GetVerticalPivot();
			if(v == UIExtensions.VerticalEdge.Top || v == UIExtensions.VerticalEdge.Bottom)
			{
				bar.SetDeltaHeight(parentSize.y * this.ratio);
				return;
			}
		}

		public void SetLabel(string text)
		{
			if(label == null)
			{
				return;
			}

			label.text = text;
		}
	}
}
