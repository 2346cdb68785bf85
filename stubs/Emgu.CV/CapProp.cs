// Replaces Emgu.CV.CvEnum.CapProp of Emgu.CV (not served here): the capture properties the player reads and sets.
namespace Emgu.CV.CvEnum
{
    public enum CapProp
    {
        FrameWidth = 3,
        FrameHeight = 4,
        Fps = 5,
        FrameCount = 7,
    }
}
