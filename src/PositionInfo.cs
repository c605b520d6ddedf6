/*
 * Holds a mutable pair of x and y float coordinates.
 */
using UnityEngine;

public class PositionInfo
{
    public float x;
    public float y;
    public PositionInfo(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}
