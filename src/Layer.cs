/// <summary>
/// レイヤー番号
/// 値の小さいレイヤーから順に奥から手前へ並ぶ
/// </summary>
public static class Layer
{
    /// <summary>
    /// 背景
    /// </summary>
    public const float BACKGROUND = 100.0f;

    /// <summary>
    /// キャラクター（位置ごとに +0.1 ずつ、シートは +整数）
    /// </summary>
    public const float CHARACTER = 200.0f;

    /// <summary>
    /// カットイン
    /// </summary>
    public const float CUTIN = 300.0f;

    /// <summary>
    /// スチル
    /// </summary>
    public const float STEEL = 400.0f;

    /// <summary>
    /// エフェクト（火、雨、雪）
    /// </summary>
    public const float EFFECT = 500.0f;

    /// <summary>
    /// トランジション（UIより手前のキャンバス）
    /// </summary>
    public const float TRANSITION = 600.0f;
}

/// <summary>
/// レイヤーに置く表示物の種類
/// </summary>
public enum LayerItem
{
    BACKGROUND,
    CHARACTER,
    SHEET,
    CUTIN,
    STEEL,
    EFFECT,
    TRANSITION,
}
