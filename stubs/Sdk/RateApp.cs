// Stand-in for the publisher's store-rating helper: only the store channel the game names.
// TJSDKBase.RateGame takes it and logs the store page it would open.
namespace BelviNia.Rate
{
    public class RateApp
    {
        public enum Channel
        {
            oppo
        }
    }
}
