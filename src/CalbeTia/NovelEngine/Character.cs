/*
 * Builds and updates character sprites on the novel layers from the character_parts table. Restore
 * instantiates the prefab named in a row, puts it on a per-position layer, fills in its base and
 * part images, then sizes and positions it. Restore also stores the row so that Update can reuse
 * the image ID from it and swap only the parts. The table is read once from the data bundle and
 * cached, and CharacterImpl exposes the single loader used for all images.
 */
using System.Collections.Generic;
using System.Globalization;
using CalbeTia.Object;
using CalbeTia.Text;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine
{
    public class CharacterImpl : AssetLoader
    {
        public static CharacterImpl I
        {
            get { return Character.I; }
        }
    }

    /// <summary>
    /// キャラクター
    /// data/character_parts: 画像ID \t プレハブ名 \t 拡大率 \t Y座標 \t 標準パーツ指定
    /// パーツ指定は「2-7-1-0-0」のようにプレハブのパーツ枠ごとの番号（0 は非表示）
    /// </summary>
    public class Character : SingletonObject<CharacterImpl>
    {
        /// <summary>
        /// 表示位置ごとのX座標（0 中央、1 左、2 右、3 左端、4 右端）
        /// </summary>
        private static readonly float[] POS_X = { 0.0f, -320.0f, 320.0f, -480.0f, 480.0f };

        private static Dictionary<string, string[]> partsData;

        /// <summary>
        /// キャラクターパーツマスター
        /// </summary>
        public static Dictionary<string, string[]> PartsData
        {
            get
            {
                if (partsData == null)
                {
                    partsData = Loader.IndexedTab("data", "character_parts", 0);
                }
                return partsData;
            }
        }

        /// <summary>
        /// 表示位置のレイヤー
        /// </summary>
        public static float GetLayer(int pos)
        {
            // Each position gets its own sub-layer above the character layer: position 0 maps to
            // CHARACTER + 0.1 and position 4 to CHARACTER + 0.5.
            return Layer.CHARACTER + (pos + 1) * 0.1f;
        }

        /// <summary>
        /// 表示位置のX座標
        /// </summary>
        public static float GetPosX(int pos)
        {
            // A position outside 0 to 4 throws IndexOutOfRangeException.
            return POS_X[pos];
        }

        /// <summary>
        /// キャラクターのベース画像を読み込む。
        /// </summary>
        public static Sprite LoadImage(string id)
        {
            return I.Load<Sprite>(id);
        }

        /// <summary>
        /// プレハブにベース画像とパーツ画像を置く。
        /// パーツ画像は「画像ID-枠番号-番号(2桁)」（例 0001-2-07）
        /// </summary>
        public static void LoadPartsImage(GameObject target, Sprite baseImage, string[] partsRow, string partsSpec)
        {
            target.GetComponent<Image>().sprite = baseImage;

            var spec = partsSpec.Split('-');
            for (int i = 0; i < target.transform.childCount; ++i)
            {
                var parts = target.transform.GetChild(i).gameObject;
                // Slots beyond the given numbers default to 0 and are hidden, so spec "2-7" on a
                // prefab with five slots shows only the first two.
                var index = i < spec.Length ? int.Parse(spec[i]) : 0;
                if (index == 0)
                {
                    parts.SetActive(false);
                    continue;
                }

                // Child index i is 0-based, so the second child is slot 2, and the part number is
                // zero-padded, so 7 becomes "07".
                var sprite = I.Load<Sprite>(new string[] { partsRow[0], (i + 1).ToString(), index.ToString("D2") });
                parts.GetComponent<Image>().sprite = sprite;
                // Each part is sized to its sprite's pixel size, so the prefab layout does not
                // stretch it.
                parts.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
                parts.SetActive(true);
            }
        }

        /// <summary>
        /// 画像IDの拡大率とY座標、表示位置のX座標でサイズと位置を合わせる。
        /// </summary>
        public static void Resize(string id, int scale, int pos, RectTransform rectTransform)
        {
            var row = PartsData[id];
            var sprite = LoadImage(id);
            // Invariant culture makes "1.5" parse the same under every device locale; with a table
            // rate of 1.5 and scale 1, a 400 by 800 sprite becomes 600 by 1200.
            var rate = float.Parse(row[2], CultureInfo.InvariantCulture) * scale;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width * rate, sprite.rect.height * rate);
            rectTransform.localPosition = new Vector3(GetPosX(pos), float.Parse(row[3], CultureInfo.InvariantCulture), 0);
        }

        /// <summary>
        /// 「キャラクター表示 \t 位置 \t 画像ID [\t パーツ指定]」の行からキャラクターを作り直す。
        /// 画像IDが none なら消す。
        /// </summary>
        public static void Restore(string[] data)
        {
            var pos = int.Parse(data[1]);
            var layer = GetLayer(pos);
            if (data[2] == "none")
            {
                LayerManager.Remove(layer);
                return;
            }

            var partsRow = PartsData[data[2]];
            // A non-empty fourth field overrides the default parts spec held in column 4 of the
            // table.
            var spec = (data.Length > 3 && data[3].Length > 0) ? data[3] : partsRow[4];
            var prefab = AssetBundleManager.LoadAsset<GameObject>("character_prefab", partsRow[1]);
            var obj = GameObject.Instantiate(prefab);
            obj.name = "Character" + pos;

            LayerManager.Set(layer, LayerItem.CHARACTER, obj);
            LoadPartsImage(obj, LoadImage(data[2]), partsRow, spec);
            Resize(data[2], 1, pos, obj.GetComponent<RectTransform>());
            // The full row is stored so that Update can later read the image ID back from field 2.
            LayerManager.SetData(layer, string.Join("\t", data));
            LayerManager.UpdateSort();
        }

        /// <summary>
        /// 「キャラクター更新 \t 位置 \t パーツ指定」の行で表示中のキャラクターの表情を変える。
        /// </summary>
        public static void Update(string[] data)
        {
            var layer = GetLayer(int.Parse(data[1]));
            // This depends on a row stored by Restore for the same position; field 2 of that row
            // is the image ID.
            var imageId = LayerManager.GetData(layer).Split('\t')[2];
            var obj = LayerManager.Get<Image>(LayerItem.CHARACTER, layer);
            LoadPartsImage(obj, LoadImage(imageId), PartsData[imageId], data[2]);
            // The update row is recorded with SetEffect, while the row that Restore stored through
            // SetData is the one later Update calls read for the image ID.
            LayerManager.SetEffect(layer, string.Join("\t", data));
        }
    }
}
