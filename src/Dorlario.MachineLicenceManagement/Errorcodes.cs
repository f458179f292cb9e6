namespace Dorlario.MachineLicenceManagement
{
    /// <summary>
    /// Return codes; zero means success and every failure code is negative.
    /// </summary>
    public class Errorcodes
    {
        public const int OK = 0;

        /// <summary>
        /// error code for unknown errors
        /// </summary>
        public const int UndefinedError = -99;

        /// <summary>
        /// Number of allowed test licence imports exceeded.
        /// </summary>
        public const int NumberOfTestLicencesExceeded = -100;

        /// <summary>
        /// Exception in SaveToFile call
        /// </summary>
        public const int ExceptionInSaveToFile = -101;

    }
}
