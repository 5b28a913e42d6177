/*
 * Draws an on-screen bar with IMGUI calls, so Draw runs inside OnGUI. It shows a title label, an
 * optional boxed background, a fill texture in proportion to currentValue over maxValue, and a
 * translucent white shine strip across the fill. Draw also clamps currentValue to maxValue and
 * updates filled.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ProgressBar
{

    public	string  message				= string.Empty;
    public	string  name				= string.Empty;
    public	Rect    area;

    private Texture2D fillTexture;
    private Texture2D shineTexture;

    public float maxValue;
    public float currentValue;

    public bool display;

    public Color fillColor;

    public bool filled;

    bool firstDraw = true;

    Color drawnColor;

    public bool drawBackground = true;

    public ProgressBar()
    {

    }

    public void SetFillColor(Color color)
    {
        fillColor = color;
    }

    public void Draw()
    {
        // The textures are made on the first draw. After that, the fill pixel is set again whenever
        // fillColor differs from the colour last set (the pixel itself holds it rounded to 8 bits).
        if(firstDraw || drawnColor != fillColor)
        {
            if(firstDraw)
            {
                fillTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);

                shineTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                shineTexture.SetPixel(0, 0, new Color(1f, 1f, 1f, 0.25f));
                shineTexture.Apply();
            }
            firstDraw = false;
            drawnColor = fillColor;
            fillTexture.SetPixel(0, 0, fillColor);
            fillTexture.Apply();
        }

        // The text is built before the clamp below, so 120 of 100 reads "120 / 100" on that pass
        // only.
        message = ((int)currentValue).ToString() + " / " + ((int)maxValue).ToString();

        if(currentValue >= maxValue)
        {
            currentValue = maxValue;
            filled = true;
        }
        else
        {
            filled = false;
        }

        if(display)
        {
            // The title sits in a 20-pixel strip just above area.
            GUI.Label(new Rect(area.x, area.y - 20, area.width, 20), name);
            GUI.BeginGroup(area);

            if(drawBackground)
            {
                GUI.Box(new Rect(0f, 0f, area.width, area.height), string.Empty, "Progressbar");
            }

            // The fill is inset 3 pixels on each side; a width of 106 at half value gives a
            // 50-pixel fill.
            GUI.DrawTexture(new Rect(3, 3, (area.width - 6) * (currentValue/maxValue), area.height - 6), fillTexture);
            // The shine starts 20 percent of the way down and covers 30 percent of the height.
            GUI.DrawTexture(new Rect(3, area.height*0.2f, (area.width - 6) * (currentValue/maxValue), area.height * 0.3f), shineTexture);

            GUI.EndGroup();
        }
    }
}
