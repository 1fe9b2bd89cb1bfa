namespace DistanceMobileCore
{
    public static class AndroidConstants
    {
        /// <summary>File (in the personal folder) holding the random key source of CryptoManager.</summary>
        public const string ENVIRONMENT_KEY = "EnvironmentKey.dat";
    }
}
