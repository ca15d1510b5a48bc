namespace CalbeTia
{
    /// <summary>
    /// シーンのデータクラスの基底
    /// </summary>
    public class ModelBase
    {
        /// <summary>
        /// 初期化（SceneMain がビューより先に呼び出す）
        /// </summary>
        public virtual void Initialize()
        {
        }
    }
}
