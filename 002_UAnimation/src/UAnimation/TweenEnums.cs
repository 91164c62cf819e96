namespace UAnimation
{
    public enum RelativeMode
    {
        Relative,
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
