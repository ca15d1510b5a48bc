/*
 * Display commands for background, characters, cutins, sheets and stills. With screen updates each
 * one redraws its layer from its row. In skip it usually only stores the tab-joined row as the
 * layer's data in LayerManager. Background and still take an optional fade time in seconds, parsed
 * with the invariant culture so "0.5" reads the same in every locale. A fade runs as a tween, so
 * those commands complete when the fade ends.
 */
using System.Globalization;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine.Command
{
    /// <summary>
    /// 背景表示
    /// 背景表示 \t 背景ID [\t フェード秒数]
    /// </summary>
    public class ShowBackground : AbstractCommand
    {
        public override void CommandExecute()
        {
            Background.Restore(parameters);
            // Fades only for a positive seconds column; a missing column or 0 shows at once and
            // completes synchronously.
            if (parameters.Length > 2 && float.Parse(parameters[2], CultureInfo.InvariantCulture) > 0)
            {
                // FadeIn turns off automatic completion, so this command completes when the fade
                // ends.
                FadeIn(LayerManager.Get<Image>(LayerItem.BACKGROUND, Layer.BACKGROUND).GetComponent<Image>(), float.Parse(parameters[2], CultureInfo.InvariantCulture));
            }
        }

        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Background.Restore(parameters);
            }
            else
            {
                // Skip stores the row for later rebuilding instead of drawing.
                LayerManager.SetData(Layer.BACKGROUND, string.Join("\t", parameters));
            }
        }
    }

    /// <summary>
    /// キャラクター表示
    /// キャラクター表示 \t 位置 \t 画像ID（none で消す） [\t パーツ指定]
    /// </summary>
    public class ShowCharacter : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            // The position is mapped to a layer once, because the skip branches and the effect
            // reset below both use it.
            var layer = Character.GetLayer(int.Parse(parameters[1]));
            if (screenUpdate)
            {
                Character.Restore(parameters);
            }
            else if (parameters[2] == "none")
            {
                // In skip, "none" removes the layer; with screen updates Character.Restore
                // receives the row, "none" included.
                LayerManager.Remove(layer);
            }
            else
            {
                LayerManager.SetData(layer, string.Join("\t", parameters));
            }

            // Clears the effect data that UpdateCharacter stores in skip, so parts set for an
            // earlier image do not carry over to a new one.
            if (parameters[2] != "none")
            {
                LayerManager.SetEffect(layer, string.Empty);
            }
        }
    }

    /// <summary>
    /// キャラクター更新
    /// キャラクター更新 \t 位置 \t パーツ指定
    /// </summary>
    public class UpdateCharacter : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Character.Update(parameters);
            }
            else
            {
                // Skip stores the parts row as the layer's effect data, beside the image row
                // stored by ShowCharacter.
                LayerManager.SetEffect(Character.GetLayer(int.Parse(parameters[1])), string.Join("\t", parameters));
            }
        }
    }

    /// <summary>
    /// カットイン表示
    /// カットイン表示 \t カットインID（none で消す）
    /// </summary>
    public class ShowCutin : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Cutin.Restore(parameters);
            }
            else if (parameters[1] == "none")
            {
                LayerManager.Remove(Layer.CUTIN);
            }
            else
            {
                LayerManager.SetData(Layer.CUTIN, string.Join("\t", parameters));
            }
        }
    }

    /// <summary>
    /// シート表示
    /// シート表示 \t キャラクターレイヤーからの位置 \t r/g/b/a
    /// </summary>
    public class ShowSheet : AbstractCommand
    {
        public override void CommandForward(bool screenUpdate)
        {
            if (screenUpdate)
            {
                Sheet.Restore(parameters);
            }
            else
            {
                // Layer key is Layer.CHARACTER plus the offset in column 1; an offset of 2 gives
                // Layer.CHARACTER + 2.
                LayerManager.SetData(Layer.CHARACTER + int.Parse(parameters[1]), string.Join("\t", parameters));
            }
        }
    }

    /// <summary>
    /// スチル表示
    /// スチル表示 \t キャラクターID \t スチルID（none で消す） [\t フェード秒数]
    /// 表示したスチルはギャラリー用にキャラクターのグローバルデータへ記録する
    /// </summary>
    public class ShowSteel : AbstractCommand
    {
        public override void CommandExecute()
        {
            CommandForward(true);
            // No fade for "none", for a missing seconds column or for 0 seconds.
            if (parameters[2] != "none" && parameters.Length > 3 && float.Parse(parameters[3], CultureInfo.InvariantCulture) > 0)
            {
                FadeIn(LayerManager.Get<Image>(LayerItem.STEEL, Layer.STEEL).GetComponent<Image>(), float.Parse(parameters[3], CultureInfo.InvariantCulture));
            }
        }

        public override void CommandForward(bool screenUpdate)
        {
            // "none" removes the still in every mode and records nothing in the gallery.
            if (parameters[2] == "none")
            {
                LayerManager.Remove(Layer.STEEL);
                return;
            }

            if (screenUpdate)
            {
                // The image is loaded and layers resorted only when the screen updates.
                Steel.LoadLayer(int.Parse(parameters[1]), parameters[2], 1);
                LayerManager.UpdateSort();
            }
            // The row is stored as layer data in every mode, drawn or not.
            LayerManager.SetData(Layer.STEEL, string.Join("\t", parameters));

            // ギャラリー開放
            UserData.global.character[int.Parse(parameters[1])].AddSteel(parameters[2]);
            UserData.SaveGlobal();
        }
    }
}
