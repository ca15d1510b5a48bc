/*
 * Defines the audio output kinds, the startup settings for each kind, and AudioMultiSource, a
 * fixed pool of AudioSource components for one output. AudioManagerSetting creates one settings
 * item per name in AudioSourceIndex. Each item starts with two channels, the sound bundle, a mixer
 * group named after the enum value, and volume 0.1; bgm, se and voice index into that array.
 * AudioMultiSource adds its sources to a given GameObject and routes them to one mixer group. It
 * can find an idle source and can stop, pause or resume sources by channel index, where -1 means
 * all.
 */
using CalbeTia.Object;
using UnityEngine;
using UnityEngine.Audio;

namespace CalbeTia
{
    /// <summary>
    /// オーディオ出力先
    /// </summary>
    public enum AudioSourceIndex
    {
        /// <summary>
        /// BGM
        /// </summary>
        BGM,

        /// <summary>
        /// SE
        /// </summary>
        SE,

        /// <summary>
        /// ボイス
        /// </summary>
        VOICE,

        /// <summary>
        /// MAX is also an enum name, so Enum.GetNames counts it and AudioManagerSetting allocates
        /// four items, the last with mixer group MAX.
        /// </summary>
        MAX
    }

    public enum Seek
    {
        BEGIN,
        CURRENT,
        END
    }

    public class AudioManagerSettingItem
    {
        /// <summary>
        /// 音声出力チャンネル数
        /// </summary>
        public int channel;

        /// <summary>
        /// オーディオソースの AssetBundle
        /// </summary>
        public string assetBundle;

        /// <summary>
        /// オーディオミキサーのグループ名
        /// </summary>
        public string mixerGroup;

        /// <summary>
        /// 初期ボリューム
        /// </summary>
        public float volume;

        /// <summary>
        /// AssetLoader 相当のロード処理用デリゲート
        /// </summary>
        public System.Func<string, AudioClip> loader;
    }

    public class AudioManagerSetting
    {
        /// <summary>
        /// ゲームオブジェクト名
        /// </summary>
        public string gameObjectName;

        /// <summary>
        /// オーディオミキサーの名称
        /// </summary>
        public string audioMixerName;

        /// <summary>
        /// 各出力設定
        /// </summary>
        public AudioManagerSettingItem[] items;

        public AudioManagerSetting()
        {
            this.gameObjectName = "AudioManager";
            this.audioMixerName = "AudioMixer";

            // オーディオ設定の初期化
            this.items = new AudioManagerSettingItem[System.Enum.GetNames(typeof(AudioSourceIndex)).Length];
            for (var i = 0; i < items.Length; i++)
            {
                this.items[i] = new AudioManagerSettingItem();
                this.items[i].assetBundle = "sound";
                this.items[i].channel = 2;
                // The enum name becomes the mixer group name: item 0 gets BGM, 1 gets SE, 2 gets
                // VOICE.
                this.items[i].mixerGroup = ((AudioSourceIndex)i).ToString();
                this.items[i].volume = 0.1f;
                this.items[i].loader = null;
            }
        }

        /// <summary>
        /// BGM 出力設定
        /// </summary>
        public AudioManagerSettingItem bgm
        {
            // The index comes from the enum value, so the enum order decides which
            // constructor-built item each property returns.
            get { return this.items[(int)AudioSourceIndex.BGM]; }
            set { this.items[(int)AudioSourceIndex.BGM] = value; }
        }

        /// <summary>
        /// SE 出力設定
        /// </summary>
        public AudioManagerSettingItem se
        {
            get { return this.items[(int)AudioSourceIndex.SE]; }
            set { this.items[(int)AudioSourceIndex.SE] = value; }
        }

        /// <summary>
        /// ボイス 出力設定
        /// </summary>
        public AudioManagerSettingItem voice
        {
            get { return this.items[(int)AudioSourceIndex.VOICE]; }
            set { this.items[(int)AudioSourceIndex.VOICE] = value; }
        }
    }

    public class AudioMultiSource
    {
        /// <summary>
        /// Fixed at construction; every entry is a component on the parent GameObject and all share
        /// one mixer group.
        /// </summary>
        protected AudioSource[] sources;

        /// <summary>
        /// マルチソースの生成
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="group"></param>
        /// <param name="channel"></param>
        public AudioMultiSource(GameObject parent, AudioMixerGroup group, int channel)
        {
            // Accepts 1 to 16 sources; 0, a negative count or 17 and more throw UnityException
            // before any component is added.
            if (channel <= 0 || channel > 16)
            {
                throw new UnityException("invalid channel count. value=" + channel);
            }

            this.sources = new AudioSource[channel];
            for (var i = 0; i < channel; i++)
            {
                this.sources[i] = parent.AddComponent<AudioSource>();
                this.sources[i].outputAudioMixerGroup = group;
            }
        }

        /// <summary>
        /// ソースの数
        /// </summary>
        public int channel { get { return this.sources.Length; } }

        /// <summary>
        /// 出力ボリューム
        /// </summary>
        public float volume
        {
            // Reads only the first source; the setter writes every source, so they agree unless
            // one is changed directly.
            get { return sources[0].volume; }
            set { for (var i = 0; i < sources.Length; i++) sources[i].volume = value; }
        }

        /// <summary>
        /// フリーなオディオソースを取得
        /// </summary>
        /// <returns></returns>
        public AudioSource GetFreeSource()
        {
            // Returns the lowest-indexed source that is not playing, or null when all are busy; a
            // paused source reports isPlaying false and also counts.
            for (var i = 0; i < sources.Length; i++)
            {
                if (!sources[i].isPlaying)
                {
                    return sources[i];
                }
            }
            return null;
        }

        /// <summary>
        /// フリーなオディオソースのインデックスを取得
        /// </summary>
        /// <returns></returns>
        public int GetFreeSourceIndex()
        {
            for (var i = 0; i < sources.Length; i++)
            {
                if (!sources[i].isPlaying)
                {
                    return i;
                }
            }

            // -1 matches the null GetFreeSource returns when every source is playing.
            return -1;
        }

        /// <summary>
        /// 指定されたチャンネルを停止
        /// </summary>
        /// <param name="channel"></param>
        public void Stop(int channel = -1)
        {
            // Only sources reporting isPlaying are stopped, and their clip is cleared; a channel
            // value outside the range matches nothing.
            for (int i = 0; i < this.sources.Length; i++)
            {
                if (this.sources[i].isPlaying)
                {
                    if (channel == -1 || channel == i)
                    {
                        this.sources[i].Stop();
                        this.sources[i].clip = null;
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたチャンネルを一時停止
        /// </summary>
        /// <param name="channel"></param>
        public void Pause(int channel = -1)
        {
            for (int i = 0; i < this.sources.Length; i++)
            {
                if (this.sources[i].isPlaying)
                {
                    if (channel == -1 || channel == i)
                    {
                        this.sources[i].Pause();
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたチャンネルの再生を再開
        /// </summary>
        /// <param name="channel"></param>
        public void Resume(int channel = -1)
        {
            // Calls UnPause on each selected source that is not playing; a channel value outside
            // the range matches nothing.
            for (int i = 0; i < this.sources.Length; i++)
            {
                if (!this.sources[i].isPlaying)
                {
                    if (channel == -1 || channel == i)
                    {
                        this.sources[i].UnPause();
                    }
                }
            }
        }

        /// <summary>
        /// 指定チャンネルの取得
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public AudioSource GetSource(int channel)
        {
            // Valid channels run from 0 to Length-1, so with 4 sources channel 4 or -2 throws
            // UnityException.
            if (channel < 0 || channel > this.sources.Length - 1)
            {
                throw new UnityException($"invalid channel. count = {this.sources.Length}, channel = {channel}");
            }
            return this.sources[channel];
        }
    }
}
