using UnityEngine;

/// <summary>
/// Screen ratio.
/// </summary>
public enum AspectRatio
{
    /// <summary>
    /// 4:3, 1.3333331
    /// </summary>
    Aspect4by3 = 43,

    /// <summary>
    /// 5:4, 1.25
    /// </summary>
    Aspect5by4 = 54,

    /// <summary>
    /// 16:9, 1.77777779
    /// </summary>
    Aspect16by9 = 169,

    /// <summary>
    /// 16:10, 1.6
    /// </summary>
    Aspect16by10 = 1610,

    /// <summary>
    /// 3:2, 1.5
    /// </summary>
    Aspect3by2 = 32,

    /// <summary>
    /// 1024 x 600 aspect ratio
    /// </summary>
    AspectCustom1024x600 = 1024600,

    /// <summary>
    /// 800 x 480 aspect ratio
    /// </summary>
    AspectCustom800x480 = 800480,

    /// <summary>
    /// Values are digit tags, not ratios: 4:3 is 43 and 1024x600 is 1024600. Zero means no match.
    /// </summary>
    AspectOthers = 0
}
