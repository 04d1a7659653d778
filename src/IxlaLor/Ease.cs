namespace IxlaLor
{
    /// <summary>
    /// Global easing mode to use. For convenience if you are familiar with DOTween's Ease iterations.
    /// </summary>
    public enum Ease
    {
        /// <summary>
        /// The values are implicit, starting at 0. Here QuadOut comes before QuadIn, unlike every
        /// other family, so reordering the members changes stored numbers.
        /// </summary>
        Linear,
        QuadOut,
        QuadIn,
        QuadInOut,
        CubicIn,
        CubicOut,
        CubicInOut,
        QuartIn,
        QuartOut,
        QuartInOut,
        QuintIn,
        QuintOut,
        QuintInOut,
        SineIn,
        SineOut,
        SineInOut,
        ExpoIn,
        ExpoOut,
        ExpoInOut,
        CircIn,
        CircOut,
        CircInOut,
        BounceIn,
        BounceOut,
        BounceInOut,
        BackIn,
        BackOut,
        BackInOut,
        ElasticIn,
        ElasticOut,
        ElasticInOut
    }
}
