using System.Collections.Generic;
using CalbeTia.Object;
using UnityEngine;
using UnityEngine.Audio;

namespace CalbeTia
{
    /// <summary>
    /// オーディオマネージャ
    /// AudioSourceIndex ごとに AudioMultiSource を持ち、BGM と SE を再生する
    /// </summary>
    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        /// <summary>
        /// BGM のローダー
        /// </summary>
        public BGMAssetLoader bgmAssetLoader = new BGMAssetLoader();

        /// <summary>
        /// SE のローダー
        /// </summary>
        public SEAssetLoader seAssetLoader = new SEAssetLoader();

        /// <summary>
        /// 出力先ごとのソース（チャンネル数 0 の出力先は null）
        /// </summary>
        AudioMultiSource[] sources;

        /// <summary>
        /// 再生中の BGM の ID
        /// </summary>
        string bgmId = string.Empty;

        /// <summary>
        /// SE のチャンネルごとの ID
        /// </summary>
        string[] seIds;

        /// <summary>
        /// BGM 出力
        /// </summary>
        public static AudioMultiSource BGM { get { return I.sources[(int)AudioSourceIndex.BGM]; } }

        /// <summary>
        /// SE 出力
        /// </summary>
        public static AudioMultiSource SE { get { return I.sources[(int)AudioSourceIndex.SE]; } }

        /// <summary>
        /// 初期化（null の場合は現在の設定のまま）
        /// </summary>
        public static void Initialize(AudioManagerSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            I.gameObject.name = setting.gameObjectName;
            var mixer = Resources.Load<AudioMixer>(setting.audioMixerName);
            I.sources = new AudioMultiSource[setting.items.Length];
            // MAX は出力先の数なので作らない
            for (var i = 0; i < (int)AudioSourceIndex.MAX; i++)
            {
                var item = setting.items[i];
                // ボイスなどチャンネル数 0 の出力先は作らない
                if (item.channel <= 0)
                {
                    continue;
                }
                I.sources[i] = new AudioMultiSource(I.gameObject, mixer.FindMatchingGroups(item.mixerGroup)[0], item.channel);
                I.sources[i].volume = item.volume;
            }
            I.seIds = new string[SE.channel];
        }

        /// <summary>
        /// BGM 再生
        /// </summary>
        /// <param name="id">BGM ID</param>
        /// <param name="loop">ループ再生</param>
        /// <param name="fade">フェードの秒数（フェードは行わない：呼び出し元はすべて 0）</param>
        public static void PlayBGM(string id, bool loop = true, float fade = 0f)
        {
            var clip = I.bgmAssetLoader.Load<AudioClip>(id);
            BGM.Stop();
            var source = BGM.GetFreeSource();
            source.clip = clip;
            source.loop = loop;
            source.Play();
            I.bgmId = id;
        }

        /// <summary>
        /// BGM 停止
        /// </summary>
        /// <param name="fade">フェードの秒数（フェードは行わない：呼び出し元はすべて 0）</param>
        public static void StopBGM(float fade = 0f)
        {
            I.bgmId = string.Empty;
            BGM.Stop();
        }

        /// <summary>
        /// BGM 再生中か
        /// </summary>
        public static bool IsPlayBGM
        {
            get
            {
                for (var i = 0; i < BGM.channel; i++)
                {
                    if (BGM.GetSource(i).isPlaying)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 再生中の BGM の ID（再生していない場合は空文字）
        /// </summary>
        public static string IsPlayBGMId { get { return IsPlayBGM ? I.bgmId : string.Empty; } }

        /// <summary>
        /// SE の事前読込
        /// </summary>
        public static void LoadSE(string id)
        {
            I.seAssetLoader.Load<AudioClip>(id);
        }

        /// <summary>
        /// SE 再生（空きチャンネルが無い場合は再生しない）
        /// </summary>
        public static void PlaySE(string id, bool loop)
        {
            var channel = SE.GetFreeSourceIndex();
            if (channel == -1)
            {
                return;
            }
            var source = SE.GetSource(channel);
            source.clip = I.seAssetLoader.Load<AudioClip>(id);
            source.loop = loop;
            source.Play();
            I.seIds[channel] = id;
        }

        /// <summary>
        /// SE 停止
        /// </summary>
        /// <param name="channel">チャンネル（-1 で全チャンネル）</param>
        public static void StopSE(int channel)
        {
            SE.Stop(channel);
        }

        /// <summary>
        /// 再生中の SE の ID
        /// </summary>
        public static List<string> IsPlaySEId
        {
            get
            {
                var ids = new List<string>();
                for (var i = 0; i < SE.channel; i++)
                {
                    if (SE.GetSource(i).isPlaying)
                    {
                        ids.Add(I.seIds[i]);
                    }
                }
                return ids;
            }
        }

        /// <summary>
        /// すべて停止
        /// </summary>
        public static void Stop()
        {
            StopBGM();
            StopSE(-1);
        }
    }
}
