/*
 * Supplies the fixed password and salt strings from which HashComputor derives its HMAC key.
 */
namespace WP7ServiceFramework.Crypto
{
    public static class Constants
    {
        public static string HASH_PASSWORD
        {
            get
            {
                return "YOUR_HASH_PASSWORD";
            }
        }

        public static string HASH_SALT
        {
            get
            {
                return "YOUR_HASH_SALT"; 
            }
        }
    }
}
