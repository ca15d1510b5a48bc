using CalbeTia;

/// <summary>
/// アカウント連携画面のモデル
/// </summary>
public class AccountConnectModel : ModelBase
{
    /// <summary>
    /// タイトルから開いたか（戻り先と、同期後にクラウドのデータを読み込むかが変わる）
    /// </summary>
    public static bool fromTitle { get; set; } = false;
}
