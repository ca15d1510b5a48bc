/*
 * Wraps the list of read line numbers so it serializes as one object.
 */
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class ReadLinesData
    {
        public List<int> lines = new List<int>();
    }
}
