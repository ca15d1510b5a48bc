/*
 * Numbers the linked social sign-in providers, with 0 meaning none.
 */
namespace CalbeTia.NovelEngine.Data
{
    /// <summary>
    /// 連携中のSNS（CognitoManager.COGNITO_* と同じ番号）
    /// </summary>
    public enum IdentityProviders
    {
        None = 0,
        Facebook = 1,
        Twitter = 2,
        Google = 3
    }
}
