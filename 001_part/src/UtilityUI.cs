/*
 * Static IMGUI helpers that draw text with a two-step drop shadow. DropShadowLabel draws a style's
 * label three times. DropShadowLabelColored splits the text into lines and draws each one centred
 * through printLines, which reads '#' colour markers and advances x by each measured segment.
 */
using UnityEngine;

public class UtilityUI
{
    /// <summary>
    /// Color.clear marks that no highlight colour was given, which makes printLines use its
    /// built-in palette for each marker.
    /// </summary>
    private static Color nullColor = Color.clear;
  
    public static void DropShadowLabel(Rect labelRect, string text, Color strokeColor, GUIStyle style)
    {
        // Shadows are drawn 1 and then 2 pixels down and right, with alpha 0.75 then 0.25, and the
        // plain label is drawn last so it stays on top.
        int offset = 1;

        // The style is copied so changing its text colour leaves the caller's style untouched;
        // strokeColor is a struct, so its alpha changes stay local.
        GUIStyle copyStyle = new GUIStyle(style);

        strokeColor.a = 0.75f;
        copyStyle.normal.textColor = strokeColor;

        Rect offsetRect = labelRect;
        offsetRect.x += offset;
        offsetRect.y += offset;
        GUI.Label(offsetRect, text, copyStyle);

        strokeColor.a = 0.25f;
        copyStyle.normal.textColor = strokeColor;

        offsetRect.x += offset;
        offsetRect.y += offset;
        GUI.Label(offsetRect, text, copyStyle);

        GUI.Label(labelRect, text, style);
    }

    public static void DropShadowLabelColored(Rect labelRect, string text, Color strokeColor, GUIStyle style)
    {
        // Literal backslash-n sequences in the text become real line breaks before splitting.
        string[] splitString = text.Replace("\\n", "\n").Split('\n');

        int offset = 1;

        GUIStyle copyStyle = new GUIStyle(style);

        strokeColor.a = 0.75f;
        copyStyle.normal.textColor = strokeColor;

        Rect offsetRect = labelRect;
        offsetRect.x += offset;
        offsetRect.y += offset;

        // Passing the stroke colour as both colours makes every marked segment draw in the shadow
        // colour too.
        printLines(splitString, strokeColor, strokeColor, offsetRect, style);
        strokeColor.a = 0.25f;
        copyStyle.normal.textColor = strokeColor;

        offsetRect.x += offset;
        offsetRect.y += offset;

        printLines(splitString, strokeColor, strokeColor, offsetRect, style);
        // The top pass uses white with nullColor, so markers get their palette colours.
        printLines(splitString, Color.white, nullColor, labelRect, style);
    }

    /// <summary>
    /// Each line is split on '#'. A segment starting with 1 to 5 switches GUI.color and loses that
    /// digit, and the colour carries over to later unmarked segments. A segment starting with '!'
    /// resets to textColor and loses that '!'. Each segment is measured without its marker, and
    /// GUI.color is left at textColor.
    /// </summary>
    private static void printLines(string[] splitString, Color textColor, Color highlighColor, Rect labelRect, GUIStyle style)
    {
        float y = 0f;
        GUI.color = textColor;
        for (int i = 0; i < splitString.Length; i++)
        {
            string rawS = splitString[i];
            string[] A1_ColorSplit = rawS.Split(new char[] { '#' });
            float x = 0f;

            // The width of the whole line without its markers is used to centre all of its
            // segments.
            GUIContent widthContent = new GUIContent(rawS.Replace("#1", string.Empty).Replace("#2", string.Empty).Replace("#3", string.Empty).Replace("#4", string.Empty).Replace("#5", string.Empty).Replace("#!", string.Empty));
            float totalWidth = CalcWidth(widthContent, style);

            for (int j = 0; j < A1_ColorSplit.Length; j++)
            {
                string subString = A1_ColorSplit[j];
                GUIContent lineContent = new GUIContent(subString);

                if (subString.StartsWith("!"))
                {
                    GUI.color = textColor;
                    subString = subString.Remove(0, 1);
                }
                else if (subString.StartsWith("1"))
                {
                    // When a highlight colour is given, it replaces the palette colour for every
                    // marker, 1 through 5 alike.
                    if(highlighColor == nullColor)
                    {
                        GUI.color = new Color(1f, 228f / 255f, 0);
                    }
                    else
                    {
						GUI.color = highlighColor;
                    }  
                    subString = subString.Remove(0, 1);
                }
                else if (subString.StartsWith("2"))
                {
                    if (highlighColor == nullColor)
                    {
                        GUI.color = new Color(77f / 255f, 173f / 255f, 254f / 255f);
                    }
                    else
                    {
						GUI.color = highlighColor;
                    } 
                    subString = subString.Remove(0, 1);
                }
                else if (subString.StartsWith("3"))
                {
                    if (highlighColor == nullColor)
                    {
                        GUI.color = new Color(103f / 255f, 225f / 255f, 70f / 255f);
                    }
                    else
                    {
						GUI.color = highlighColor;
                    } 
                    subString = subString.Remove(0, 1);
                }
                else if (subString.StartsWith("5"))
                {
                    if (highlighColor == nullColor)
                    {
                        GUI.color = new Color(255f / 255f, 141f / 255f, 29f / 255f);
                    }
                    else
                    {
						GUI.color = highlighColor;
                    }
                    subString = subString.Remove(0, 1);
                }
                else if (subString.StartsWith("4"))
                {
                    if (highlighColor == nullColor)
                    {
                        GUI.color = new Color(255f / 255f, 106f / 255f, 138f / 255f);
                    }
                    else
                    {
						GUI.color = highlighColor;
                    }
                    subString = subString.Remove(0, 1);
                }

                lineContent = new GUIContent(subString);
                float lineWidth = CalcWidth(lineContent, style);
                // Centring example: with labelRect.xMin 10, width 200 and a line width of 80, a
                // segment at x 30 lands at 10 + 30 - 40 + 100 = 100.
                GUI.Label(new Rect(labelRect.xMin + x - (totalWidth * 0.5f) + (labelRect.width * 0.5f), labelRect.yMin + y, lineWidth, labelRect.height), lineContent, style);
                x += lineWidth;
            }

            // Each line moves y down by the height of its marker-free text wrapped at
            // labelRect.width.
            y += style.CalcHeight(widthContent, labelRect.width);
        }
        GUI.color = textColor;
    }

    private static float CalcWidth(GUIContent content, GUIStyle style)
    {
        // Only the horizontal size is used; heights are measured separately with CalcHeight.
        return style.CalcSize(content).x;
    }
}
