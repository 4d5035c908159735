using UnityEngine;

namespace Prototype
{
    public static class RectTransformUtils
    {
        /// <summary>
        /// Moves the pivot to the centre and the anchored position with it, so the rect stays
        /// where it is: a 100 x 40 rect with pivot (0,0) moves by (50,20).
        /// </summary>
        public static void CenterPivot(RectTransform rect)
        {
            Vector2 shift = new Vector2(0.5f, 0.5f) - rect.pivot;
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.anchoredPosition += new Vector2(shift.x * rect.sizeDelta.x, shift.y * rect.sizeDelta.y);
        }
    }
}
