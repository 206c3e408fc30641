/*
 * Holds the terms-of-use and privacy-policy addresses as writable static strings.
 */
namespace Game
{
    public static class GameStatic
    {
        public static string termsOfUseUrl = "https://example.com/terms";
        public static string privacyPolicyUrl = "https://example.com/privacy";
    }
}
