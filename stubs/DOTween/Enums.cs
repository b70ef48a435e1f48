// Stand-in for DOTween (the tween library), written for this project.
// Tweens are driven by the engine stand-in's frame (DOTween.Tick).

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Only the eases the game uses; numeric values follow DOTween's documented enum.
    public enum Ease
    {
        Linear = 1,
        InOutSine = 4,
        InOutQuad = 7,
        InCubic = 8,
        OutCubic = 9,
        OutBack = 27,
        InOutBack = 28,
        OutBounce = 30
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        // Interpolates the Euler vector component-wise, no shortest-path wrapping.
        FastBeyond360
    }
}
