namespace ADMIN
{
    public class SMTP
    {
        /// <summary>
        /// Czy każdy komputer ma własną sekcję "SMTP" (klonowaną przez INIT.INITIALIZE).
        /// </summary>
        public static bool differentConfigsOnDiferentComps = false;
    }
}
