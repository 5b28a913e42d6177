/*
 * Draws a two-team tug bar: team one's colour fills the left share, currentValue over maxValue,
 * and team two's colour fills the rest, inside a box with a 2-pixel margin.
 */
using UnityEngine;

[System.Serializable]
public class TickerBar
{
    public Rect area;

    private Texture2D teamOneTexture;
    private Texture2D teamTwoTexture;

    public float maxValue;
    public float currentValue;

    public bool display;

    public Color teamOneColor = new Color(50f / 255f, 180f / 255f, 50f / 255f);
    public Color teamTwoColor = new Color(50f / 255f, 50f / 255f, 220f / 255f);

    bool firstDraw = true;

    public void SetTeamOneColor(Color color)
    {
        teamOneColor = color;
    }

    public void SetTeamTwoColor(Color color)
    {
        teamTwoColor = color;
    }
    
    public void Draw()
    {
        // Colours are read only on this first draw, so setters called later do not change the
        // textures.
        if(firstDraw)
        {
            firstDraw = false;

            teamOneTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            teamOneTexture.SetPixel(0, 0, teamOneColor);
            teamOneTexture.Apply();

            teamTwoTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            teamTwoTexture.SetPixel(0, 0, teamTwoColor);
            teamTwoTexture.Apply();
        }
        
        if(display)
        {
            GUI.BeginGroup(new Rect(area.x-2, area.y-2, area.width + 4, area.height + 4));
            GUI.Box(new Rect(0, 0, area.width + 4, area.height + 4), string.Empty);
            GUI.DrawTexture(new Rect(2, 2, area.width * (currentValue/maxValue), area.height), teamOneTexture);
            // Team two starts where team one ends: with a width of 100 and a value of 30 of 100,
            // team one is 30 pixels wide at x 2 and team two is 70 wide at x 32.
            GUI.DrawTexture(new Rect(area.width * (currentValue/maxValue) + 2, 2, area.width * ((maxValue - currentValue)/maxValue), area.height), teamTwoTexture);
            GUI.EndGroup();
        }
    }
}
