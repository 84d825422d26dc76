/*
 * Progress and failure states of fetching a GUID, including network and parse errors.
 */
namespace Chicken
{
    public enum GuidStatus
    {
        Idle = 0, GuidRetrieved, RetrievingGuid,
        NetworkError, GuidParseError
    }
}
