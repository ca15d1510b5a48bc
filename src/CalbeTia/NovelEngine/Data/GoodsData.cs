/*
 * Records one owned goods id and the local time it was added, formatted as yyyy/MM/dd HH:mm:ss;
 * the id is its primary key.
 */
using System;

namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class GoodsData : ISerializableScenarioData<string>
    {
        public string goods;
        public string date;

        public GoodsData(string id)
        {
            this.goods = id;
            this.date = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }

        public string GetPrimaryKey()
        {
            return this.goods;
        }
    }
}
