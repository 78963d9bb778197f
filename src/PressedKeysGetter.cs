/*
 * Static input helpers that map keyboard keys and joystick buttons to game actions. Movement can
 * be read as keys newly pressed this frame, combined into MovementKeys flags, or as held keys per
 * arrow direction. Both paths swap every direction with its opposite while the main camera carries
 * a BlurOptimized component. The Space, S, Shift and P queries each take a held flag that switches
 * from pressed-this-frame checks to held-down checks.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class PressedKeysGetter
{
    public static MovementKeys GetClickedMovementKeys()
    {
        return HepkoEventOccurs() ? GetInvertedKeys() : GetClickedKeys();
    }

    private static bool HepkoEventOccurs()
    {
        // Inversion is decided again on every query, from whether Camera.main currently has the
        // blur component.
        return Camera.main.gameObject.GetComponent<BlurOptimized>() != null;
    }

    private static MovementKeys GetClickedKeys()
    {
        // Starts with no flags and ORs in each direction, so pressing left and up in the same
        // frame returns LEFT | UP.
        MovementKeys clickedKeys = 0;
        // Skips the per-key checks when no key went down this frame.
        if (!Input.anyKeyDown) return clickedKeys;
        if (IsLeftArrowClicked()) clickedKeys |= MovementKeys.LEFT;
        if (IsRightArrowClicked()) clickedKeys |= MovementKeys.RIGHT;
        if (IsUpArrowClicked()) clickedKeys |= MovementKeys.UP;
        if (IsDownArrowClicked()) clickedKeys |= MovementKeys.DOWN;
        return clickedKeys;
    }

    private static MovementKeys GetInvertedKeys()
    {
        MovementKeys clickedKeys = 0;
        if (!Input.anyKeyDown) return clickedKeys;
        // Each press sets the opposite flag: left gives RIGHT and up gives DOWN.
        if (IsLeftArrowClicked()) clickedKeys |= MovementKeys.RIGHT;
        if (IsRightArrowClicked()) clickedKeys |= MovementKeys.LEFT;
        if (IsUpArrowClicked()) clickedKeys |= MovementKeys.DOWN;
        if (IsDownArrowClicked()) clickedKeys |= MovementKeys.UP;
        return clickedKeys;
    }

    private static bool IsLeftArrowClicked()
    {
        // Left is the left arrow or joystick button 4. Right, up and down use joystick buttons 5,
        // 7 and 6 in the helpers below.
        return Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.JoystickButton4);
    }

    private static bool IsRightArrowClicked()
    {
        return Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.JoystickButton5);
    }

    private static bool IsUpArrowClicked()
    {
        return Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.JoystickButton7);
    }

    private static bool IsDownArrowClicked()
    {
        return Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.JoystickButton6);
    }

    /// <summary>
    /// An extension method on KeyCode, called as KeyCode.UpArrow.IsHeld(). Only the four arrow keys
    /// are accepted, and any other key throws.
    /// </summary>
    public static bool IsHeld(this KeyCode keyCode)
    {
        switch (keyCode)
        {
            case KeyCode.UpArrow:
                return HepkoEventOccurs() ? IsDownButtonHeld() : IsUpButtonHeld();
            case KeyCode.DownArrow:
                return HepkoEventOccurs() ? IsUpButtonHeld() : IsDownButtonHeld();
            case KeyCode.LeftArrow:
                return HepkoEventOccurs() ? IsRightButtonHeld() : IsLeftButtonHeld();
            case KeyCode.RightArrow:
                return HepkoEventOccurs() ? IsLeftButtonHeld() : IsRightButtonHeld();
            default:
                throw new IndexOutOfRangeException("Not supported movement key selected.");
        }
    }

    private static bool IsLeftButtonHeld()
    {
        return Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.JoystickButton4);
    }

    private static bool IsRightButtonHeld()
    {
        return Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.JoystickButton5);
    }

    private static bool IsUpButtonHeld()
    {
        return Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.JoystickButton7);
    }

    private static bool IsDownButtonHeld()
    {
        return Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.JoystickButton6);
    }

    public static bool IsSpacePressed(bool held=false)
    {
        // When held is true, GetKey is used, which is true on every frame the key is down.
        // Otherwise GetKeyDown is used, which is true only on the frame the key went down. Space
        // also matches joystick button 2.
        return held ? Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.JoystickButton2) :
            Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton2);
    }

    public static bool IsSButtonPressed(bool held = false)
    {
        // S also matches joystick button 3.
        return held ? Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.JoystickButton3) :
            Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.JoystickButton3);
    }

    public static bool IsShiftPressed(bool held = false)
    {
        // Either Shift key or joystick button 1 counts.
        return held ? Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) || 
            Input.GetKey(KeyCode.JoystickButton1) : Input.GetKeyDown(KeyCode.LeftShift) || 
            Input.GetKeyDown(KeyCode.RightShift) || Input.GetKeyDown(KeyCode.JoystickButton1);
    }

    public static bool IsPButtonPressed(bool held = false)
    {
        // P also matches joystick button 0.
        return held ? Input.GetKey(KeyCode.P) || Input.GetKey(KeyCode.JoystickButton0) :
            Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.JoystickButton0);
    }
}
