// Stand-in for the HASP licence dongle and its runtime, which are not here.
// It answers every login as a real runtime does when no key is plugged in: HaspNotFound, no seats.
namespace Hasp
{
    public enum HaspStatus
    {
        StatusOk = 0,
        HaspNotFound = 7,
        FeatureExpired = 41
    }

    public static class HaspKey
    {
        /// <summary>
        /// Logs in to the given feature of the key; maxClients is the seat count stored in the key.
        /// </summary>
        public static HaspStatus Login(int feature, out int maxClients)
        {
            maxClients = 0;
            return HaspStatus.HaspNotFound;
        }
    }
}
