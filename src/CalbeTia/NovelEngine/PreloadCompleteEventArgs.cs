/*
 * Carries the scenario rows from a preload to its completion handler; the list can be set only
 * through the constructor.
 */
using System;
using System.Collections.Generic;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// プレロード完了イベント引数
    /// </summary>
    public class PreloadCompleteEventArgs : EventArgs
    {
        public PreloadCompleteEventArgs(List<string[]> dataList)
        {
            this.dataList = dataList;
        }

        /// <summary>
        /// プレロードしたシナリオデータ
        /// </summary>
        public List<string[]> dataList { get; private set; }
    }
}
