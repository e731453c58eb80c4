using UnityEngine;

namespace HyperCasual.UI
{
	public static class UIExtensions
	{
		public enum HorizontalEdge
		{
			Left,
			Center,
			Right
		}

		public enum VerticalEdge
		{
			Bottom,
			Center,
			Top
		}

		public static Vector2 GetSize(this RectTransform rectTransform)
		{
			return rectTransform.rect.size;
		}

		/// <summary>
		/// Left for a pivot at x 0, Right at x 1, anything else Center.
		/// </summary>
		public static HorizontalEdge GetHorizontalPivot(this RectTransform rectTransform)
		{
			if(rectTransform.pivot.x == 0f)
			{
				return HorizontalEdge.Left;
			}

			return rectTransform.pivot.x == 1f ? HorizontalEdge.Right : HorizontalEdge.Center;
		}

		/// <summary>
		/// Bottom for a pivot at y 0, Top at y 1, anything else Center.
		/// </summary>
		public static VerticalEdge GetVerticalPivot(this RectTransform rectTransform)
		{
			if(rectTransform.pivot.y == 0f)
			{
				return VerticalEdge.Bottom;
			}

			return rectTransform.pivot.y == 1f ? VerticalEdge.Top : VerticalEdge.Center;
		}

		public static void SetDeltaWidth(this RectTransform rectTransform, float width)
		{
			rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
		}

		public static void SetDeltaHeight(this RectTransform rectTransform, float height)
		{
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
		}
	}
}
