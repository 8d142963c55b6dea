/*
 * Groups two sets of numeric result codes: call origination and authentication outcomes (20 to
 * 23), and product key and trial license outcomes (7 to 10).
 */
namespace Ring4FreedomCommon
{
    public class Mode
    {
        public enum CallModes
        {
            OriginateFailed = 20,
            OriginateSuccessfullyQueued = 21,
            AuthenticationAccepted = 22,
            AuthenticationFailed = 23
        }

        public enum LicenseModes
        {
            ProductKeyIsValid = 7,
            ProductKeyIsInvalid = 8,
            TrialIsValid = 9,
            TrialIsInvalid = 10
        }
    }
}
