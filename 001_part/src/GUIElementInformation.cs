using UnityEngine;


/// <summary>
/// This class stores the information
/// related to a GUI button
/// </summary>
public class GUIElementInformation {

    /// <summary>
    /// A GUI button is associated
    /// with an elementID that was
    /// loaded from GUIElements.xml
    /// </summary>
    public string elementID;

    /// <summary>
    /// The anchor varies from
    /// left top... Understand
    /// screen coordinates also
    /// start from the upper left.
    /// </summary>
    public GUIElementLoader.Anchor anchor;

    /// <summary>
    /// This should be the rectangle
    /// for a GUI button
    /// </summary>
    public Rect area;

    /// <summary>
    /// For right anchors, x is the distance from the right edge to the rect's left side. For bottom
    /// anchors, y is the distance from the bottom edge. Example: rightTop with x 100 on a 1024 px
    /// screen gives left 924. Any other anchor is used as given.
    /// </summary>
    public Rect GetRectangle()
    {
        if (anchor == GUIElementLoader.Anchor.leftTop)
        {
            return area;
        }
        else if (anchor == GUIElementLoader.Anchor.leftBottom)
        {
            return new Rect(area.x, Screen.height - area.y, area.width, area.height);
        }
        else if (anchor == GUIElementLoader.Anchor.rightTop)
        {
            return new Rect(Screen.width - area.x, area.y, area.width, area.height);
        }
        else if (anchor == GUIElementLoader.Anchor.rightBottom)
        {
            return new Rect(Screen.width - area.x, Screen.height - area.y, area.width, area.height);
        }
        else
        {
            return area;
        }
    }
}
