// Stand-in for TMPro.TMP_TextUtilities (TextMesh Pro): which link is under a screen point, over the
// plain layout of TMP_Text (lines stacked from the top of the rect, one font size high each). The
// camera is not used: the text is taken to be on a screen-space overlay canvas.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>Index in textInfo.linkInfo of the first link on the line under position, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransform rt = text.rectTransform;
            if (rt == null || text.fontSize <= 0)
            {
                return -1;
            }
            Vector3 local = position - rt.position;
            Rect rect = rt.rect;
            if (local.y > rect.yMax || (rect.width > 0 && (local.x < rect.xMin || local.x > rect.xMax)))
            {
                return -1;
            }
            int line = Mathf.FloorToInt((rect.yMax - local.y) / text.fontSize);
            TMP_LinkInfo[] links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
            {
                if (line >= links[i].firstLine && line <= links[i].lastLine)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
