/*
 * Saves and loads encrypted JSON save files and syncs them with AWS Cognito. Global data and each
 * slot's game data are serialized with JsonUtility, encrypted with the configured password and
 * salt, and written under dataPath. Loading reverses this, or returns fresh initialized data when
 * the file is missing. SaveCognito bundles the global JSON and the decrypted JSON of slots 0
 * through saveSlot and uploads them. LoadCognito downloads that bundle, merges locally owned goods
 * into it, rewrites or deletes every slot file and then loads slot 0.
 */
using System.IO;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Social;
using UnityEngine;
using CalbeTia.Security;
using System.Text;
using CalbeTia.Object;

namespace CalbeTia.NovelEngine
{
    public class UserDataManager
    {
        //セーブデータ最大数
        public static int saveSlot = 10;

        //AES鍵情報
        public static string encryptPassword = "ENCRYPT_PASSWORD_PLACEHOLDER";
        public static string encryptSalt = "ENCRYPT_SALT_PLACEHOLDER";

        /// <summary>
        /// This is a relative path, so it resolves against the process's working directory.
        /// </summary>
        public static string dataPath = "save";
        
        //AWS上のFile名
        public static string globalFileName = "gamedata_global";
        /// <summary>
        /// The slot number is padded to three digits, so slot 5 becomes gamedata_005.
        /// </summary>
        public static string gameFileName = "gamedata_{0:000}";

        /// <summary>
        /// Throws on empty data, creates dataPath if it is missing, then writes the encrypted UTF-8
        /// bytes and replaces any existing file.
        /// </summary>
        static void SaveFile(string file, string data)
        {
            if (data.Length == 0)
            {
                throw new System.Exception($"data is empty. file={file}");
            }

            //ディレクトリあるかい
            if (!Directory.Exists(dataPath))
            {
                DebugUtil.LogInfo("Create Directory " + dataPath);
                Directory.CreateDirectory(dataPath);
            }

            //セーブデータ書き込み
            var sendData = Cryptography.Encrypt(Encoding.UTF8.GetBytes(data), encryptPassword, encryptSalt);
            File.WriteAllBytes(file, sendData);
        }

        /// <summary>
        /// Throws when the file is missing; otherwise it decrypts with the same password and salt
        /// used for saving and decodes the bytes as UTF-8.
        /// </summary>
        static string LoadData(string file)
        {
            if (!File.Exists(file))
            {
                throw new System.Exception($"file not found. file={file}");
            }

            var loadedData = File.ReadAllBytes(file);
            var receiveData = Cryptography.Decrypt(loadedData, encryptPassword, encryptSalt);
            return System.Text.Encoding.UTF8.GetString(receiveData);
        }

        /// <summary>
        /// Joins the parts with '/', so slot 5 resolves to save/gamedata_005.
        /// </summary>
        static string GetFullPath(string file)
        {
            return $"{dataPath}{Path.AltDirectorySeparatorChar}{file}";
        }
        
        public static void SaveGlobal(GlobalData data)
        {
            SaveFile(GetFullPath(globalFileName), JsonUtility.ToJson(data));
        }
        
        /// <summary>
        /// A missing file is not an error here: a new GlobalData is built and passed through the
        /// Initializer hook, but it is not written to disk.
        /// </summary>
        public static GlobalData LoadGlobal()
        {
            var file = GetFullPath(globalFileName);
            if (File.Exists(file))
            {
                var json = LoadData(file);
                var data = JsonUtility.FromJson<GlobalData>(json);
                return data;
            }
            
            // データがなければ初期値を作成
            var newData = new GlobalData();
            newData.Initialize();
            return newData;
        }

        public static bool ExistsGlobal()
        {
            return File.Exists(GetFullPath(globalFileName));
        }
        
        public static void SaveGame(int slot, GameData data)
        {
            var file = GetFullPath(string.Format(gameFileName, slot));
            SaveFile(file, JsonUtility.ToJson(data));
        }
        
        /// <summary>
        /// A missing slot file yields a new GameData for that slot after Initialize, and nothing is
        /// saved.
        /// </summary>
        public static GameData LoadGame(int slot)
        {
            var file = GetFullPath(string.Format(gameFileName, slot));
            if (File.Exists(file))
            {
                var json = LoadData(file);
                var data = JsonUtility.FromJson<GameData>(json);
                return data;
            }

            // データがなければ初期値を作成
            var newData = new GameData(slot);
            newData.Initialize();
            return newData;
        }

        public static bool ExistsGame(int slot)
        {
            var file = GetFullPath(string.Format(gameFileName, slot));
            return File.Exists(file);
        }

        /// <summary>
        /// File.Delete does not throw when the file is absent, so clearing an empty slot causes no
        /// error.
        /// </summary>
        static void RemoveGame(int slot)
        {
            var file = GetFullPath(string.Format(gameFileName, slot));
            File.Delete(file);
        }

        //=============================================================================================================
        // AWS Cognito
        public static void SaveCognito()
        {
            // Nothing is uploaded unless CognitoManager reports cooperation.
            if (!SingletonObject<CognitoManager>.Instance.isCooperation())
            {
                UnityEngine.Debug.Log("Not Cooperation to Cognito.");
                return;
            }

            var cognitoData = new UserCognitoData();
            //----------------------------------
            // Global Data
            var global = LoadGlobal();
            // The global data is read from the saved file, or fresh defaults are built when none
            // exists, rather than taken from memory.
            cognitoData.globalData = JsonUtility.ToJson(global);

            //----------------------------------
            // Game Data
            for (int i = 0; i <= saveSlot; i++)
            {
                // The loop covers slots 0 through saveSlot inclusive, which is 11 entries with
                // saveSlot at 10. A missing file adds an empty string, so each list index still
                // matches its slot number.
                string file = string.Format(gameFileName, i);
                file = GetFullPath(file);
                var gameJson = string.Empty;
                if (File.Exists(file))
                {
                    gameJson = LoadData(file);
                }
                cognitoData.gameData.Add(gameJson);

            }

            string systemData = JsonUtility.ToJson(cognitoData);

            // The whole bundle is stored under one key.
            SingletonObject<CognitoManager>.Instance.putData(CognitoManager.SAVEDATA_KEY, systemData);

        }

        public static bool LoadCognito()
        {
            string userdata = string.Empty;

            if (!SingletonObject<CognitoManager>.Instance.isCooperation())
            {
                UnityEngine.Debug.Log("Not Cooperation to Cognito.");
                return false;
            }
            userdata = SingletonObject<CognitoManager>.Instance.getData(CognitoManager.SAVEDATA_KEY);

            // Only null counts as having no data; an empty string would go on to parsing.
            if ( userdata == null )
            {
                UnityEngine.Debug.Log("No Cognito Data");
                return false;
            }

            UserCognitoData cognitoData = JsonUtility.FromJson<UserCognitoData>(userdata);
           
            // global
            var global = JsonUtility.FromJson<GlobalData>(cognitoData.globalData);
            // Goods owned in the current in-memory global data but missing from the download are
            // added to it. In this way goods are merged, while every other global field comes from
            // the download.
            var goods = UserData.global.goods;
            foreach (var g in goods)
            {
                if (!global.goods.ContainsKey(g.Key))
                {
                    global.goods.Add(g.Key, g.Value);
                }
            }
            SaveGlobal(global);

            // slot
            for (int i = 0; i <= saveSlot; ++i)
            {
                // An empty string marks a slot that had no file when uploaded, and the local file
                // is deleted. The loop reads indexes 0 through saveSlot, so the downloaded list
                // must have at least that many entries.
                if (cognitoData.gameData[i] != string.Empty)
                {
                    var game = JsonUtility.FromJson<GameData>(cognitoData.gameData[i]);
                    SaveGame(i, game);
                } else
                {
                    RemoveGame(i);
                }
            }
            // Calls UserData.Load with slot 0 once every file has been rewritten.
            UserData.Load(0);

            return true;
        }
    }
}
