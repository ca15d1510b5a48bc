namespace CalbeTia.NovelEngine.Data
{
    /// <summary>
    /// シナリオ進行状況
    /// </summary>
    public enum ScenarioProgress
    {
        /// <summary>
        /// 未開放
        /// </summary>
        CLOSE,

        /// <summary>
        /// 進行中
        /// </summary>
        OPEN,

        /// <summary>
        /// 完了
        /// </summary>
        COMPLETE,
    }

    /// <summary>
    /// 進行状況を持つデータ
    /// </summary>
    public interface IScenarioProgress
    {
        ScenarioProgress GetProgressStatus();
    }

    /// <summary>
    /// 辞書のキーを自分で持つデータ（リストからの復元用）
    /// </summary>
    public interface ISerializableScenarioData<TKey>
    {
        TKey GetPrimaryKey();
    }
}
