// The "Map" scene's builder.
using UnityEngine;

public static partial class Scenes
{
    static void BuildMap()
    {
    }
}
