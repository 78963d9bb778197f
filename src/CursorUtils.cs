using UnityEngine;

/// <summary>
/// The pointer in canvas coordinates (those of RectTransform.position), and the system cursor
/// shown or hidden.
/// </summary>
public static class CursorUtils
{
    public static Vector2 GetCursorPosition()
    {
        return Input.mousePosition;
    }

    /// <summary>
    /// Strict bounds, as in Utilities.IsInsideAnotherRect: a pointer exactly on an edge is outside.
    /// </summary>
    public static bool IsInside(RectTransform rect)
    {
        Vector2 position = GetCursorPosition();
        return position.x > rect.GetLeftEdgePosition()
            && position.x < rect.GetRightEdgePosition()
            && position.y > rect.GetBottomEdgePosition()
            && position.y < rect.GetTopEdgePosition();
    }

    public static void HideCursor()
    {
        Cursor.visible = false;
    }

    public static void ShowCursor()
    {
        Cursor.visible = true;
    }
}
