/*
 * Declares three tween playback modes, numbered 0 to 2 in declaration order.
 */
namespace IxlaLor
{
    public enum TweenPlayback
    {
        Once,
        Loop,
        Repeat
    }
}
