/*
 * Builds a LineRenderer polyline one point at a time; call AddPointX before AddPointY, which
 * appends the stored point.
 */
using UnityEngine;

public class LineRendererHowToScript : MonoBehaviour
{
    LineRenderer lr;
    Vector3 point;

    private void Start()
    {
        lr = GetComponent<LineRenderer>();
    }

    public void AddPointX(float x)
    {
        point.x = x;
    }

    public void AddPointY(float y)
    {
        point.y = y;

        lr.positionCount = lr.positionCount + 1;
        // Writes to the newly added last index; z is never set, so it stays 0.
        lr.SetPosition(lr.positionCount - 1, point);
    }

    public void ClearLine()
    {
        lr.positionCount = 0;
    }
}
