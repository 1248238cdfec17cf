// Stand-in for TMPro.TMP_Text (TextMesh Pro): text laid out plainly: one line per '\n'-separated line,
// each fontSize high, stacked from the top of the rect, no wrapping; <link="id">...</link> spans are
// listed in textInfo.linkInfo.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        static readonly Regex linkTag = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>", RegexOptions.Singleline);

        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        TMP_TextInfo info;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                m_text = value ?? "";
                info = null;
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public int lineCount
        {
            // This counts the '\n' lines of the raw text without any layout pass, whereas TextMesh
            // Pro's lineCount comes from the last generated layout.
            get { return m_text.Length == 0 ? 0 : m_text.Split('\n').Length; }
        }

        /// <summary>Lines x line height (the font size).</summary>
        public float preferredHeight
        {
            get { return lineCount * m_fontSize; }
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                if (info == null)
                {
                    var links = new List<TMP_LinkInfo>();
                    foreach (Match m in linkTag.Matches(m_text))
                    {
                        // The link text is the raw text between the tags, nested tags included,
                        // whereas TextMesh Pro's GetLinkText gives only the visible characters.
                        links.Add(new TMP_LinkInfo
                        {
                            textComponent = this,
                            id = m.Groups[1].Value,
                            linkText = m.Groups[2].Value,
                            firstLine = LineAt(m.Index),
                            lastLine = LineAt(m.Index + m.Length - 1)
                        });
                    }
                    info = new TMP_TextInfo { textComponent = this, linkInfo = links.ToArray(), linkCount = links.Count, lineCount = lineCount };
                }
                return info;
            }
        }

        int LineAt(int index)
        {
            int line = 0;
            for (int i = 0; i < index; i++)
            {
                if (m_text[i] == '\n')
                {
                    line++;
                }
            }
            return line;
        }
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int lineCount;
        public int linkCount;
        public TMP_LinkInfo[] linkInfo;
    }

    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        internal string id;
        internal string linkText;
        internal int firstLine;
        internal int lastLine;

        public string GetLinkID()
        {
            return id;
        }

        public string GetLinkText()
        {
            return linkText;
        }
    }
}
