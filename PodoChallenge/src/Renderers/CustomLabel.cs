using Xamarin.Forms;

namespace PodoChallenge.Renderers
{
    /// <summary>
    /// Adds no members to Label and differs only in its type.
    /// </summary>
    public class CustomLabel : Label
    {
    }

    public class GreenButton : Button
    {
    }

    public class ShadowGrid : Frame
    {
    }

    public enum RankingType
    {
        AVERAGE
    }
}
