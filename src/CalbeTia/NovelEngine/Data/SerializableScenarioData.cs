/*
 * Converts between the dictionaries used at run time and lists that JsonUtility can serialize.
 * ToSerializable keeps only the values, and FromDeserializable rebuilds the keys by calling
 * GetPrimaryKey on each value. For this reason a value's key must match the key it was stored
 * under.
 */
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Data
{
    public class SerializableScenarioData
    {
        public static List<TValue> ToSerializable<TKey, TValue>(Dictionary<TKey, TValue> dataList) where TValue : ISerializableScenarioData<TKey>
        {
            var dataValues = new List<TValue>(dataList.Count);
            foreach (var data in dataList)
            {
                dataValues.Add(data.Value);
            }
            return dataValues;
        }

        public static Dictionary<TKey, TValue> FromDeserializable<TKey, TValue>(List<TValue> dataValues) where TValue : ISerializableScenarioData<TKey>
        {
            var dataList = new Dictionary<TKey, TValue>(dataValues.Count);
            for (int i = 0; i < dataValues.Count; ++i)
            {
                // Two values with the same primary key make Add throw.
                dataList.Add(dataValues[i].GetPrimaryKey(), dataValues[i]);
            }
            return dataList;
        }
    }
}
