/*
 * Bundles the global data JSON and one JSON string per save slot into the single object that is
 * sent to Cognito.
 */
using System.Collections.Generic;
namespace CalbeTia.NovelEngine.Data
{
    [System.Serializable]
    public class UserCognitoData
    {
        public string globalData;
        public List<string> gameData = new List<string>();
    }
}
