/*
 * Plays a character introduction timeline in which only the tracks for the chosen language are
 * heard. Awake runs the shared Bootstrap and mutes tracks before Start calls Play, so the mute
 * states are set when playback begins. As a Timeline control target, the script stops the director
 * and invokes the static OnComplete when its control clip stops. languageNumber and OnComplete are
 * static, so a caller sets them before the scene starts.
 */
using CalbeTia;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

public class CharacterIntroScript : MonoBehaviour, ITimeControl
{
    /// <summary>
    /// アニメーション完了コールバック
    /// </summary>
    public static System.Action OnComplete = null;

    /// <summary>
    /// Compared with LanguageDefines.Language values; any other value leaves every track's mute
    /// state unchanged.
    /// </summary>
    public static int languageNumber = 0;

    public PlayableDirector director = null;

    private void Awake()
    {
        // Does nothing after its first completed run, so every scene's Awake can call it.
        Bootstrap.Initialize();   

        this.settingLanguage();
    }

    // Start is called before the first frame update
    void Start()
    {
        this.director.Play();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetTime(double time)
    {

    }

    public void OnControlTimeStart()
    {
    }

    /// <summary>
    /// Called by a Timeline control track when its clip ends; if OnComplete is null, only the
    /// director stops.
    /// </summary>
    public void OnControlTimeStop()
    {
        this.director.Stop();
        if (CharacterIntroScript.OnComplete != null)
        {
            CharacterIntroScript.OnComplete();
        }
    }


    private void settingLanguage()
    {
        
        var trackNames = createGroupDictionary();
        foreach (var pair in trackNames)
        {
            var tracks = pair.Value;
            // In each group, child track 0 is Japanese and track 1 English. A third track, when
            // present, is Spanish; two-track groups play track 1 for Spanish too. Only the first
            // three tracks of larger groups are changed.
            if (languageNumber == (int)LanguageDefines.Language.Japanese)
            {
                if (tracks.Length == 2)
                {
                    tracks[0].muted = false;
                    tracks[1].muted = true;
                }
                else
                {
                    tracks[0].muted = false;
                    tracks[1].muted = true;
                    tracks[2].muted = true;

                }
            }
            else if (languageNumber == (int)LanguageDefines.Language.English)
            {
                if (tracks.Length == 2)
                {
                    tracks[0].muted = true;
                    tracks[1].muted = false;
                }
                else 
                {
                    tracks[0].muted = true;
                    tracks[1].muted = false;
                    tracks[2].muted = true;

                }
            }
            else if (languageNumber == (int)LanguageDefines.Language.Spanish)
            {
                if (tracks.Length == 2)
                {
                    tracks[0].muted = true;
                    tracks[1].muted = false;
                }
                else
                {
                    tracks[0].muted = true;
                    tracks[1].muted = true;
                    tracks[2].muted = false;

                }
            }

        }

    }

    /// <summary>
    /// <para>
    /// タイムラインに記載されているデータから
    /// ・グループ名(ディクショナリのキー)
    /// ・グループの子要素(値)
    /// のような辞書データを生成
    /// 例
    /// aaa
    /// 　|bbb
    /// 　|ccc
    /// ddd
    /// 　|eee
    /// 　|fff
    /// 
    /// 辞書は
    /// key:"aaa"
    /// value:[bbb,ccc]
    /// key:"ddd"
    /// vaule:[eee,fff]
    /// のようになる
    /// </para>
    /// </summary>
    /// <returns></returns>
    private Dictionary<string, TrackAsset[]> createGroupDictionary()
    {
        // Tracks outside any group and groups with fewer than two child tracks are skipped. Every
        // output track in a group leads back to that group, so the name check keeps the first
        // entry, and later groups with the same name are ignored.
        var trackNames = new Dictionary<string, TrackAsset[]>();
        var playableAsset = this.director.playableAsset;
        var tracks = ((TimelineAsset)playableAsset).GetOutputTracks();
        foreach (var track in tracks)
        {
            var group = track.GetGroup();
            if (group == null)
            {
                continue;
            }

            var name = group.name;
            if (trackNames.ContainsKey(name))
            {
                continue;
            }

            var subTracks = group.GetChildTracks().ToArray();
            if (subTracks.Length < 2)
            {
                continue;
            }

            trackNames.Add(name, subTracks);
        }

        return trackNames;
    }
}
