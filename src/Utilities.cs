/*
 * Mostly independent static helpers and extension methods. The RectTransform edge methods assume a
 * centred pivot and feed the containment tests, which check a single point against those edges.
 * The string helpers convert between underscored upper-case names and spaced readable text. Screen
 * lookups go through the object tagged Content, and BoolToInt and IntToBool give the 1/0 encoding
 * used for stored bools.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System.IO;
using System.Globalization;

public struct MouseButtons
{
    /// <summary>
    /// Unity's mouse button indices: 0 is left, 1 is right.
    /// </summary>
    public static int leftMouseButton = 0;
    public static int rightMouseButton = 1;

    public static bool LeftButtonClicked()
    {
        // True only in the frame the button goes down, not while it is held.
        return Input.GetMouseButtonDown(leftMouseButton);
    }

    public static bool RightButtonClicked()
    {
        return Input.GetMouseButtonDown(rightMouseButton);
    }

    public static bool AnyButtonClicked()
    {
        return LeftButtonClicked() || RightButtonClicked();
    }
}

public static class Utilities
{
    public static string ToTitleCase(this String text)
    {
        // text must be non-empty; its first character is kept as it is.
        string output = text.Substring(0, 1);

        for (int index = 1; index < text.Length; ++index)
        {
            if (text.Substring(index, 1) != "_")
            {
                output += text.Substring(index, 1).ToLower();
            }
            else
            {
                // Skips past the underscore and keeps the next character's case, so DROP_LEVEL
                // becomes Drop Level; an underscore must not be the last character.
                output += " " + text.Substring(++index, 1);
            }

        }
        return output;
    }

    public static string AddSpaces(this String text)
    {
        string output = text.Substring(0, 1);

        for (int index = 1; index < text.Length; ++index)
        {
            // Any character equal to its upper-case form gets a space before it, which covers
            // capitals but also digits and spaces: DropLevel2 gives Drop Level 2.
            if (text.Substring(index, 1) != text.Substring(index, 1).ToUpper())
            {
                output += text.Substring(index, 1);
            }
            else
            {
                output += " " + text.Substring(index, 1);
            }
        }
        return output;
    }

    public static string ToUpperCaseWithUnderscore(this String value)
    {
        string result = string.Empty;

        for (int index = 0; index < value.Length; ++index)
        {
            // Spaces become underscores and everything else is upper-cased: Drop Level gives
            // DROP_LEVEL.
            if (value.Substring(index, 1) == " ")
            {
                result += "_";
                continue;
            }
            result += value.Substring(index, 1).ToUpper();
        }
        return result;
    }

    public static void AddListener(this Button button, Action listener)
    {
        if (listener != null)
        {
            // The Action is passed through its Invoke method group so it converts to the
            // UnityAction that onClick expects; a null listener adds nothing.
            button.onClick.AddListener(listener.Invoke); // Invoke is necessary!
        }
    }

    public static void AddHoldableListener(this HoldableButton button, Action listener)
    {
        if (listener != null)
        {
            button.onHold.AddListener(listener.Invoke);
        }
    }

    public static float GetTopEdgePosition(this RectTransform trans, bool local = false)
    {
        // Adds half the height to the pivot's y, which is the edge only for a vertically centred
        // pivot; local reads localPosition, otherwise the world position is used.
        return local ? trans.localPosition.y + trans.rect.height / 2 : trans.position.y + trans.rect.height / 2;
    }

    public static float GetBottomEdgePosition(this RectTransform trans, bool local = false)
    {
        return local ? trans.localPosition.y - trans.rect.height / 2 : trans.position.y - trans.rect.height / 2;
    }

    public static float GetLeftEdgePosition(this RectTransform trans, bool local = false)
    {
        return local ? trans.localPosition.x - trans.rect.width / 2 : trans.position.x - trans.rect.width / 2;
    }

    public static float GetRightEdgePosition(this RectTransform trans, bool local = false)
    {
        return local ? trans.localPosition.x + trans.rect.width / 2 : trans.position.x + trans.rect.width / 2;
    }

    public static bool IsInsideAnotherRect(this RectTransform trans, RectTransform anotherTrans)
    {
        Vector2 position = trans.position;
        // Tests only the pivot point of trans, in world space, with strict comparisons: a point
        // exactly on an edge counts as outside.
        return position.x > anotherTrans.GetLeftEdgePosition()
            && position.x < anotherTrans.GetRightEdgePosition()
            && position.y > anotherTrans.GetBottomEdgePosition()
            && position.y < anotherTrans.GetTopEdgePosition();
    }

    public static bool IsInsideHorizontalRange(this RectTransform trans, RectTransform anotherTrans, float threshold)
    {
        Vector2 position = trans.position;
        // threshold widens both sides: with edges at 0 and 100 and a threshold of 10, x strictly
        // between -10 and 110 passes.
        return position.x > anotherTrans.GetLeftEdgePosition() - threshold
            && position.x < anotherTrans.GetRightEdgePosition() + threshold;
    }

    public static bool IsInsideVerticalRange(this RectTransform trans, RectTransform anotherTrans, float threshold)
    {
        Vector2 position = trans.position;
        return position.y > anotherTrans.GetBottomEdgePosition() - threshold
            && position.y < anotherTrans.GetTopEdgePosition() + threshold;
    }

    public static Vector2 GetScreenDimensions()
    {
        RectTransform screenTransform = GameObject.FindWithTag("Content").GetComponent<RectTransform>();
        // sizeDelta equals the rect's size only when its anchors are not stretched apart.
        return screenTransform.sizeDelta;
    }

    public static RectTransform GetMainCanvasTransform()
    {
        return GameObject.FindWithTag("Content").GetComponent<RectTransform>();
    }

    public static void ShowInExplorer(string fileName)
    {
        // Opens Windows Explorer with the given file selected.
        Process.Start("explorer.exe", string.Format("/select, \"{0}\"", fileName));
    }

    public static int BoolToInt(this bool value)
    {
        return value ? 1 : 0;
    }

    public static bool IntToBool(this int value)
    {
        // Only positive values are true; 0 and negatives are false.
        return value > 0 ? true : false;
    }

    public static void TakeScreenshot()
    {
        string outputDir = Application.dataPath + "/Screenshots/";
        if (!Directory.Exists(outputDir))
        {
            Directory.CreateDirectory(outputDir);
        }

        // The name has one-second resolution, so two captures in the same second get the same
        // name.
        string fileName = "Screenshot__" + DateTime.Now.ToString("dd-MM-yyyy_HH.mm.ss", new CultureInfo("de-DE")) + ".png";
        Application.CaptureScreenshot(Path.Combine(outputDir,fileName));
        UnityEngine.Debug.Log("Screenshot captured.");
    }

    #region Rect Transform helper methods
    public static RectTransform GetRectTransformParent(this RectTransform trans)
    {
        // Returns null when the parent has no RectTransform.
        return trans.parent.GetComponent<RectTransform>();
    }

    public static Vector2 GetSize(this RectTransform trans)
    {
        Vector3[] corners = new Vector3[4];
        trans.GetWorldCorners(corners);
        // World corners run bottom-left, top-left, top-right, bottom-right, so these differences
        // give the world-space size of an unrotated rect, scale included.
        float width = corners[2].x - corners[0].x;
        float height = corners[1].y - corners[0].y;

        return new Vector2(width, height);
    }

    public static Canvas GetParentCanvas(this RectTransform trans)
    {
        // Searches this object first, then its ancestors.
        return trans.GetComponentInParent<Canvas>();
    }
    #endregion

    #region Screen resolution methods
    /// <summary>
    /// Shrinks the camera viewport to the chosen width and height relative to the largest resolution,
    /// and centres it. 1280 against 1920 gives a width of about 0.667 with an x offset of about 0.167.
    /// </summary>
    public static void ChangeResolution(Resolution resolution)
    {
        // Always switches to full screen.
        Screen.SetResolution(resolution.width, resolution.height, true);

        // Needs a camera tagged MainCamera; Camera.main is null otherwise.
        Camera mainCamera = Camera.main;
        Resolution maxResolution = Screen.resolutions[Screen.resolutions.Length - 1]; // Screen.resolutions are ascending order
        float rectWidth = (float) resolution.width / maxResolution.width;
        float rectHeight = (float) resolution.height / maxResolution.height;

        mainCamera.rect = new Rect((1f - rectWidth) / 2f, (1f - rectHeight) / 2f, rectWidth, rectHeight);
    }
    #endregion
}
