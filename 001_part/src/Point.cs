/// <summary>
/// Integer x/y pair that prints itself as "[x, y]".
/// </summary>
public struct Point {
    public int x;
    public int y;

    public Point(int x, int y) {
        this.x = x;
        this.y = y;
    }

    public override string ToString()
    {
        return "[" + x + ", " + y + "]";
    }
}
