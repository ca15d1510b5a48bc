using CalbeTia;

public class ShareDialogModel : CalbeTia.ModelBase
{
    /// <summary>
    /// キャラクターID.
    /// </summary>
    public static int charId { get; set; }

    /// <summary>
    /// 表示モード
    /// </summary>
    public static int mode { get; set; }
    public readonly static int MODE_PURCHASE = 1;
    public readonly static int MODE_SHARE = 2;
    public readonly static int MODE_ALL = 3;

    //initialize
    public ShareDialogModel()
    {
        mode = (mode == 0) ? MODE_ALL : mode;
    }

    /// <summary>
    /// シナリオID.
    /// </summary>
    public static int scenarioId { get; set; }

    /// <summary>
    /// 購入ID.
    /// </summary>
    public static string purchaseId { get; set; }

    /// <summary>
    /// シェアID.
    /// </summary>
    public static string shareId { get; set; }
}
