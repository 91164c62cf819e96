/*
 * Tween options: whether values are relative or absolute, and how playback repeats or ends.
 */
namespace UAnimation
{
    public enum RelativeMode
    {
        Relatived,
        Absoultely,
    }

    public enum TweenMode
    {
        Once,
        Loop,
        PingPong,
        Clamp,
    }
}
