/*
 * An empty class with no fields; its instances carry no data.
 */
namespace PodoChallenge
{
    public class RefreshStepTokenMessage
    {
        public RefreshStepTokenMessage()
        {
        }
    }
}
