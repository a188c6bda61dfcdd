/*
 * Converts ASP.NET inline blocks in web form text into XML-friendly markers and back.
 * ScrubWebFormText walks from each "<%" to the next "%>" and wraps the block body in a CDATA
 * element or bracketed marker chosen by the character after "<%". DeScrubWebFormText restores the
 * delimiters by plain string replacement of those same markers, so scrubbed expression and comment
 * blocks come back with their original text.
 */
using System;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

namespace ESRI.ArcGIS.Manager.ApplicationManager
{
    public abstract class AspxFileScrubber
    {
        static public string ScrubWebFormText(string webFormText)
        {
            string scrubbedText = webFormText;
            int iChar = -1;
            while (true)
            {
                // get the next character
                iChar = scrubbedText.IndexOf("<%", iChar + 1);

                // are there no more special chars left?
                if (iChar == -1)
                {
                    break;
                }

                // The character after "<%" chooses the wrapper: '#', '=', '$' and '-' each have
                // one. Any other character leaves both markers empty, so the block's "<%", that
                // character and "%>" are dropped and only its body stays.
                char type = scrubbedText[iChar + 2];

                string startStr = String.Empty;
                string endStr = String.Empty;
                bool comment = false;

                switch (type)
                {
                    case '#':
                        startStr = "<esriDataBindindExpression><![CDATA[";
                        endStr = "]]></esriDataBindindExpression>";
                        break;

                    case '=':
                        startStr = "<esriDataEvalExpression><![CDATA[";
                        endStr = "]]></esriDataEvalExpression>";
                        break;

                    case '$':
                        startStr = "[esriExpression]";
                        endStr = "[/esriExpression]";
                        break;
                    case '-':
                        comment = true;
                        startStr = "<esriComment><![CDATA[";
                        endStr = "]]></esriComment>";
                        break;
                }

                //// find the '%>' at the end of the tag
                iChar += 3;
                int closeIndex = scrubbedText.IndexOf("%>", iChar);
                // A block with no closing "%>" ends the scan, and it and all text after it are
                // returned unchanged.
                if (closeIndex == -1)
                {
                    break;
                }

                // In "a<%=x%>b" the "<%" is at 1, the body starts at 4 and "%>" is at 5. So meat
                // is "x", before is "a", after is "b", and the result is
                // "a<esriDataEvalExpression><![CDATA[x]]></esriDataEvalExpression>b".
                int length = closeIndex - iChar;

                string meat = scrubbedText.Substring(iChar, length);
                if (comment && meat.IndexOf("MAP_ELEMENT_COMMENT") > -1)
                {
                    // For "<%--MAP_ELEMENT_COMMENT x--%>", meat is "-MAP_ELEMENT_COMMENT x--". The
                    // Substring drops the leading '-' and trailing "--", removing the marker
                    // leaves " x", and that is wrapped without CDATA.
                    meat = meat.Substring(1, meat.Length - 3).Replace("MAP_ELEMENT_COMMENT", string.Empty);
                    startStr = "<esriComment><esriMapElementComment>";
                    endStr = "</esriMapElementComment></esriComment>";
                }

                string before = scrubbedText.Substring(0, iChar - 3);
                string after = scrubbedText.Substring(closeIndex + 2);

                scrubbedText = before + startStr + meat + endStr + after;

                // Advances past the inserted block, so the next search starts at the text that
                // followed the original "%>".
                iChar = before.Length + startStr.Length + meat.Length + endStr.Length - 1;
            }

            return scrubbedText;
        }

        static public string DeScrubWebFormText(string webformText)
        {
            webformText = webformText.Replace("<esriXmlComment>", "<!--");
            webformText = webformText.Replace("</esriXmlComment>", "-->");
            webformText = webformText.Replace("<esriDataBindindExpression><![CDATA[", "<%#");
            webformText = webformText.Replace("<esriDataEvalExpression><![CDATA[", "<%=");
            webformText = webformText.Replace("[esriExpression]", "<%$");
            webformText = webformText.Replace("<esriMapElementComment>", "MAP_ELEMENT_COMMENT");
            webformText = webformText.Replace("</esriMapElementComment>", string.Empty);
            webformText = webformText.Replace("<esriComment><![CDATA[", "<%-");
            webformText = webformText.Replace("]]></esriDataBindindExpression>", "%>");
            webformText = webformText.Replace("]]></esriDataEvalExpression>", "%>");
            webformText = webformText.Replace("[/esriExpression]", "%>");
            webformText = webformText.Replace("]]></esriComment>", "%>");
            // The bare comment tags must be replaced after the "<esriComment><![CDATA[" and
            // "]]></esriComment>" forms; otherwise those would become "<%--<![CDATA[" and
            // "]]>--%>".
            webformText = webformText.Replace("<esriComment>", "<%--");
            webformText = webformText.Replace("</esriComment>", "--%>");
            return webformText;
        }
    }
}
