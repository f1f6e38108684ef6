/*
 * Holds user preferences as a lazily created singleton whose properties raise change notifications
 * and map to snake_case JSON keys. On first access the settings file is read and its values are
 * copied into the singleton; when no file exists, the defaults are written out instead.
 * SaveSettings serializes the singleton back to the same path. Setting either sound file name
 * rebuilds its SoundPlayer, and the Play methods sound it only when a player exists and the
 * matching toggle is on.
 */
using System;
using System.IO;
using System.Media;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.Windows;
using TextExp.Services;

namespace TextExp.Datas
{
    public class AppSettings : ObservableObject
    {
        /// <summary>
        /// Each player is replaced whenever its file name changes, and null means there is no
        /// playable file.
        /// </summary>
        private SoundPlayer onOffPlayer;
        private SoundPlayer replacePlayer;

        private static AppSettings instance;

        ///<summary>テキスト置換の情報</summary>
        [JsonIgnore]
        public static AppSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    // instance is assigned before Load runs because Load may call SaveSettings,
                    // which reads Instance; assigning it afterwards would re-enter this getter
                    // while the file is still missing.
                    instance = new AppSettings();

                    instance.Load();
                }

                return instance;
            }
        }

        /// <summary>
        /// Windows起動時に起動するか
        /// </summary>
        [JsonProperty(PropertyName = "startup")]
        public bool StartOnLogin
        {
            get => startOnLogin;
            set => this.SetProperty(ref startOnLogin, value);
        }
        private bool startOnLogin = true;

        /// <summary>
        /// 起動時にウィンドウを開くか
        /// </summary>
        [JsonProperty(PropertyName = "startup_window")]
        public bool StartMinimized
        {
            get => startMinimized;
            set => this.SetProperty(ref startMinimized, value);
        }
        private bool startMinimized = false;

        /// <summary>
        /// 起動時に置換を開始するか
        /// </summary>
        [JsonProperty(PropertyName = "startup_monitoring")]
        public bool MonitorOnStartup
        {
            get => monitorOnStartup;
            set => this.SetProperty(ref monitorOnStartup, value);
        }
        private bool monitorOnStartup = true;

        /// <summary>
        /// 最小化をタスクトレイに格納するか
        /// </summary>
        [JsonProperty(PropertyName = "minimize_tray")]
        public bool MinimizeToTray
        {
            get => minimizeToTray;
            set => this.SetProperty(ref minimizeToTray, value);
        }
        private bool minimizeToTray = true;

        /// <summary>
        /// 閉じるボタンでタスクトレイに格納するか
        /// </summary>
        [JsonProperty(PropertyName = "close_tray")]
        public bool CloseToTray
        {
            get => closeToTray;
            set => this.SetProperty(ref closeToTray, value);
        }
        private bool closeToTray = true;

        /// <summary>
        /// セパレーターの入力を待つか
        /// </summary>
        [JsonProperty(PropertyName = "wait_separator")]
        public bool WaitForSeparator
        {
            get => waitForSeparator;
            set => this.SetProperty(ref waitForSeparator, value);
        }
        private bool waitForSeparator = true;

        /// <summary>
        /// 置換中に音声を再生するか
        /// </summary>
        [JsonProperty(PropertyName = "play_sound")]
        public bool PlaySound
        {
            get => playSound;
            set => this.SetProperty(ref playSound, value);
        }
        private bool playSound = true;

        /// <summary>
        /// 終了時に確認するか
        /// </summary>
        [JsonProperty(PropertyName = "confirm_exit")]
        public bool ConfirmExit
        {
            get => confirmExit;
            set => this.SetProperty(ref confirmExit, value);
        }
        private bool confirmExit = true;

        /// <summary>
        /// モニタリングの開始/終了で音声を再生するか
        /// </summary>
        [JsonProperty(PropertyName = "play_sound_on_off")]
        public bool PlaySoundOnOff
        {
            get => playSoundOnOff;
            set => this.SetProperty(ref playSoundOnOff, value);
        }
        private bool playSoundOnOff = true;

        /// <summary>
        /// モニタリング開始/終了
        /// </summary>
        [JsonProperty(PropertyName = "hot_key")]
        public HotkeyInfo HotKey
        {
            get => hotKey;
            set => this.SetProperty(ref hotKey, value);
        }
        /// <summary>
        /// HotKey starts as a new HotkeyInfo, and CopyFrom later overwrites it with whatever was
        /// deserialized.
        /// </summary>
        private HotkeyInfo hotKey = new HotkeyInfo();

        /// <summary>
        /// 置換と同時に再生する音声ファイル
        /// </summary>
        [JsonProperty(PropertyName = "sound_replace")]
        public string ReplaceSoundFile
        {
            get => replaceSoundFile;
            set
            {
                this.SetProperty(ref replaceSoundFile, value);
                // The player is rebuilt right after the name is stored, because LoadReplaceSound
                // reads ReplaceSoundFile.
                LoadReplaceSound();
            }
        }
        /// <summary>
        /// This is a bare file name; AppPaths.GetSoundPath turns it into the path that is checked
        /// and loaded.
        /// </summary>
        private string replaceSoundFile = "sound 1.wav";

        /// <summary>
        /// テキスト置換の開始/終了で再生する音声ファイル
        /// </summary>
        [JsonProperty(PropertyName = "sound_on_off")]
        public string OnOffSoundFile
        {
            get => onOffSoundFile;
            set
            {
                this.SetProperty(ref onOffSoundFile, value);
                LoadOnOffSound();
            }
        }
        private string onOffSoundFile = "onoff 1.wav";

        /// <summary>
        /// テキスト置換の区切り文字
        /// </summary>
        [JsonProperty(PropertyName = "separator")]
        public SeparatorKeys Separator
        {
            get => separator;
            set => this.SetProperty(ref separator, value);
        }
        /// <summary>
        /// The field is not initialized, so it starts at 0, which is SeparatorKeys.All.
        /// </summary>
        private SeparatorKeys separator;

        /// <summary>
        /// テキストを折り返すか
        /// </summary>
        [JsonProperty(PropertyName = "wrap_text")]
        public string WrapText
        {
            get => wrapText;
            set => this.SetProperty(ref wrapText, value);
        }
        /// <summary>
        /// The value is kept as a string, not a bool, and defaults to "yes".
        /// </summary>
        private string wrapText = "yes";

        /// <summary>
        /// 表示の色
        /// </summary>
        [JsonProperty(PropertyName = "theme")]
        public string Theme
        {
            get => theme;
            set => this.SetProperty(ref theme, value);
        }
        private string theme = "System";

        /// <summary>
        /// クラッシュレポートの送信
        /// </summary>
        [JsonProperty(PropertyName = "send_crash_reports")]
        public bool SendCrashReports
        {
            get => sendCrashReports;
            set => this.SetProperty(ref sendCrashReports, value);
        }
        private bool sendCrashReports = true;

        /// <summary>
        /// タスクトレイに格納済みか
        /// </summary>
        [JsonIgnore]
        public bool IsDirty
        {
            get => isDirty;
            set => this.SetProperty(ref isDirty, value);
        }
        /// <summary>
        /// JsonIgnore keeps this value out of the file, so SaveSettings never writes it and a
        /// freshly deserialized object always has false.
        /// </summary>
        private bool isDirty = false;

        /// <summary>
        /// ファイル名から音声再生プレイヤーを作る
        /// </summary>
        private void LoadOnOffSound()
        {
            // The old player is disposed and cleared first, so an empty name or a missing file
            // leaves no player and PlayOnOffSound does nothing.
            onOffPlayer?.Dispose();
            onOffPlayer = null;

            if (!string.IsNullOrEmpty(OnOffSoundFile))
            {
                string path = AppPaths.GetSoundPath(OnOffSoundFile);

                if (File.Exists(path))
                {
                    onOffPlayer = new SoundPlayer(path);
                    // Load reads the wave file synchronously now, so a later Play does not have to
                    // load it first.
                    onOffPlayer.Load();
                }
            }
        }

        public void PlayOnOffSound()
        {
            // Sound plays only when a player is loaded and PlaySoundOnOff is on; Play returns
            // without waiting for the sound to finish.
            if (onOffPlayer != null && PlaySoundOnOff)
            {
                onOffPlayer.Play();
            }
        }

        /// <summary>
        /// ファイル名から音声再生プレイヤーを作る
        /// </summary>
        private void LoadReplaceSound()
        {
            replacePlayer?.Dispose();
            replacePlayer = null;

            if (!string.IsNullOrEmpty(ReplaceSoundFile))
            {
                string path = AppPaths.GetSoundPath(ReplaceSoundFile);

                if (File.Exists(path))
                {
                    replacePlayer = new SoundPlayer(path);
                    replacePlayer.Load();
                }
            }
        }

        public void PlayReplaceSound()
        {
            // This follows the same rule as PlayOnOffSound but is gated by PlaySound.
            if (replacePlayer != null && PlaySound)
            {
                replacePlayer.Play();
            }
        }

        private void Load()
        {
            string path = AppPaths.SettingsPath;

            // Field initializers bypass the file name setters, so the players for the default
            // names are built here; a settings file that is read rebuilds them through CopyFrom.
            LoadOnOffSound();
            LoadReplaceSound();

            // A missing file is not an error: the else branch writes the current defaults so the
            // next start finds a file.
            if (File.Exists(path))
            {
                try
                {
                    string json = File.ReadAllText(path);

                    // Deserializing builds a separate AppSettings; CopyFrom then passes its values
                    // through this object's setters, so bindings are notified and the sound
                    // players are rebuilt.
                    CopyFrom(JsonConvert.DeserializeObject<AppSettings>(json));
                }
                catch (Exception ex)
                {
                    // Read or parse failures are shown in a message box instead of being thrown,
                    // and the file is left as it was.
                    MessageBox.Show(ex.Message, TextExp.Properties.Resources.AppName);
                }
            }
            else
            {
                SaveSettings();
            }
        }

        private void CopyFrom(AppSettings loaded)
        {
            // A null result, for example from a file that holds only null, leaves every current
            // value unchanged.
            if (loaded != null)
            {
                HotKey = loaded.HotKey;

                CloseToTray = loaded.CloseToTray;
                ConfirmExit = loaded.ConfirmExit;
                MinimizeToTray = loaded.MinimizeToTray;
                IsDirty = loaded.IsDirty;
                MonitorOnStartup = loaded.MonitorOnStartup;
                PlaySound = loaded.PlaySound;
                PlaySoundOnOff = loaded.PlaySoundOnOff;
                StartMinimized = loaded.StartMinimized;
                WaitForSeparator = loaded.WaitForSeparator;
                StartOnLogin = loaded.StartOnLogin;
                Separator = loaded.Separator;
                // Assigning the file names here triggers LoadOnOffSound and LoadReplaceSound on
                // this instance.
                OnOffSoundFile = loaded.OnOffSoundFile;
                ReplaceSoundFile = loaded.ReplaceSoundFile;
                WrapText = loaded.WrapText;

                // A theme saved as null or as an empty string falls back to "System"; a missing
                // key already keeps that default from the field initializer.
                Theme = string.IsNullOrEmpty(loaded.Theme) ? "System" : loaded.Theme;

                SendCrashReports = loaded.SendCrashReports;
            }
        }

        public void SaveSettings()
        {
            string path = AppPaths.SettingsPath;

            try
            {
                // Instance is serialized, not necessarily this object. JsonIgnore drops Instance
                // and IsDirty, and Json.NET skips the private player fields by default.
                string json = JsonConvert.SerializeObject(Instance, Formatting.Indented);

                File.WriteAllText(path, json);
            }
            catch (Exception ex)
            {
                // Write failures are shown to the user instead of being thrown.
                MessageBox.Show(ex.Message, TextExp.Properties.Resources.AppName);
            }
        }

        public enum SeparatorKeys
        {
            /// <summary>
            /// With no string converter applied, values are stored in JSON as numbers, so Tab is
            /// saved as 2.
            /// </summary>
            All = 0,
            Space = 1,
            Tab = 2,
            Enter = 3
        }
    }
}
