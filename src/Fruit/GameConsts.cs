/*
 * Server connection constants: the base address, the secret, signing and AES key strings, and the
 * agreement and privacy pages served from the same server.
 */
namespace Fruit
{
    public static class GameConsts
    {
        public const string SERVER_URL = "https://api.game-server.example/prod";
        public const string SERVER_SECRET = "YOUR_SERVER_SECRET";
        public const string SIGN_KEY = "YOUR_SIGN_KEY";
        public const string AES_KEY = "YOUR_AES_KEY";

        public const string AGREEMENT_URL = "https://api.game-server.example/prod/static/user-agreement.html";
        public const string PRIVACY_URL = "https://api.game-server.example/prod/static/privacy-policy.html";
    }
}
