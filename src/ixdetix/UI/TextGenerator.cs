/*
 * Declares the text animation kinds and the character sets for code-hacking animation.
 */
namespace ixdetix.UI
{
    public enum TextAnimationType : int
    {
        CODE_HACKING,
        BLINKING,
        POPPED_UP
    }

    public enum CodeHackingAnimationCharType : int
    {
        ALPHABETIC, NUMERIC, ALPHANUMERIC
    }
}
