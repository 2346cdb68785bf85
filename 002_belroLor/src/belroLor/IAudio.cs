/*
 * Plays game audio from static state. Three WPF MediaPlayer channels handle looping background
 * music, looping background sound and one-shot voice, and they run on the calling thread. A
 * background thread plays short effects through NAudio from a queue that SEPlay fills. init must
 * run first, because every player, list and the thread are created there. Fades are counted in
 * frames: BGMFade and BGSFade set a frame count, and update, called once per frame, lowers the
 * volume and closes the channel when the count reaches zero.
 */
using System;
using System.Windows.Media;
using NAudio.Wave;
using System.Threading;
using System.Collections.Generic;
namespace belroLor
{
    public class IAudio
    {
        /// <summary>
        /// Runs updateSound. It is the only code that reads the effect queue's contents or touches
        /// soundPool; MediaPlayer objects are never used from it.
        /// </summary>
        private static Thread soundThread;
        private static MediaPlayer bgm;
        private static MediaPlayer bgs;
        private static MediaPlayer voice;
        /// <summary>
        /// Shared between SEPlay callers and the worker. Every access locks on the list itself.
        /// </summary>
        private static List<IAudioAction> audioAction;
        /// <summary>
        /// Cache of opened effects, most recently used at index 0. updateSound keeps it to at most
        /// 20 entries.
        /// </summary>
        private static List<IAudioBuff> soundPool;

        /// <summary>
        /// Path of the current track. A repeat request for the same path only changes the volume,
        /// without restarting. An empty string means nothing is loaded.
        /// </summary>
        private static string bgmText;
        private static string bgsText;
        /// <summary>
        /// Remaining fade frames, the starting count, whether a fade is running, and the 0–100
        /// volume the fade scales down from. BGMVolume is set only when a new track opens.
        /// </summary>
        private static int BGMFadeTime = 0;
        private static int BGMFadeTimeMax = 0;
        private static bool BGMFadeDo = false;
        private static int BGMVolume = 0;
        private static int BGSFadeTime = 0;
        private static int BGSFadeTimeMax = 0;
        private static bool BGSFadeDo = false;
        private static int BGSVolume = 0;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void init()
        {
            soundThread = new Thread(updateSound);
            audioAction = new List<IAudioAction>();
            soundPool = new List<IAudioBuff>();
            bgm = new System.Windows.Media.MediaPlayer();
            // Both looping channels share one end handler. voice gets none, so it plays once.
            bgm.MediaEnded += new EventHandler(MediaEnded);
            bgs = new System.Windows.Media.MediaPlayer();
            bgs.MediaEnded += new EventHandler(MediaEnded);
            voice = new System.Windows.Media.MediaPlayer();
            soundThread.IsBackground = true;//スレッドが最後の一つになったら終了するように
            soundThread.Start();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void BGMPlay(string path, int volume)
        {
            // Any play request cancels a running fade. For the same path the track keeps playing;
            // volume 0–100 maps to 0.0–1.0, so 80 gives 0.8.
            BGMFadeDo = false;
            if (bgmText == path)
            {
                bgm.Volume = volume * 1.0 / 100.0;
                return;
            }
            bgmText = path;
            BGMVolume = volume;
            bgm.Stop();
            try
            {
                // path is appended to IVal.BasePath exactly as given. Open, volume and Play errors
                // are only written to the console.
                bgm.Open(new System.Uri(IVal.BasePath + path));
                bgm.Volume = volume * 1.0 / 100.0;
                bgm.Play();
            }
            catch (Exception e)
            {
                Console.WriteLine("BGM error: " + path + " : " + e.Message);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void BGMStop()
        {
            // Clearing the path makes a later BGMPlay of the same file reopen it instead of taking
            // the volume-only branch.
            bgmText = "";
            bgm.Stop();
            bgm.Close();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void BGSPlay(string path, int volume)
        {
            BGSFadeDo = false;
            if (bgsText == path)
            {
                bgs.Volume = volume * 1.0 / 100.0;
                return;
            }
            bgsText = path;
            BGSVolume = volume;
            bgs.Stop();
            try
            {
                bgs.Open(new Uri(IVal.BasePath + path));
                bgs.Volume = volume * 1.0 / 100.0;
                bgs.Play();
            }
            catch (Exception e)
            {
                Console.WriteLine("BGS error: " + path + " : " + e.Message);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void BGSStop()
        {
            bgsText = "";
            bgs.Stop();
            bgs.Close();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void MediaEnded(object sender, EventArgs e)
        {
            // sender is whichever channel finished. Rewinding to zero and playing repeats it until
            // BGMStop or BGSStop closes it.
            MediaPlayer player = (MediaPlayer)sender;
            player.Position = new TimeSpan(0);
            player.Play();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SEPlay(string path, int volume)
        {
            // Only enqueues the request, so it returns at once from any thread. Loading and
            // playback happen later on the worker, in request order.
            IAudioAction temp = new IAudioAction();
            temp.file = path;
            temp.volum = volume;
            lock (audioAction)
            {
                audioAction.Add(temp);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IAudioBuff findCache(string fileName)
        {
            // Linear search by path. A hit is moved to index 0, so the tail holds the least
            // recently used entry. For example, pool [a,b,c] looking up c becomes [c,a,b].
            for (int i = 0; i < soundPool.Count; i++)
            {
                if (soundPool[i].file == fileName)
                {
                    IAudioBuff buff = soundPool[i];
                    soundPool.Remove(buff);
                    soundPool.Insert(0, buff);
                    return buff;
                }
            }
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SEStop()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void updateSound()
        {
            // Polls every millisecond and handles at most one request per pass. continue leaves
            // the lock block, which releases the lock.
            while (true)
            {
                Thread.Sleep(1);
                IAudioAction action;
                lock (audioAction)
                {
                    if (audioAction.Count <= 0)
                    {
                        continue;
                    }
                    // Takes the oldest request first.
                    action = audioAction[0];
                    audioAction.RemoveAt(0);
                }
                try
                {
                    IAudioBuff buff = findCache(action.file);
                    if (buff == null)
                    {
                        // On a cache miss, a new player and reader are opened and put at the
                        // front. A 21st entry causes the last one to be disposed and dropped.
                        WaveOut player = new WaveOut();
                        AudioFileReader sound = new AudioFileReader(IVal.BasePath + action.file);
                        player.Init(sound);
                        buff = new IAudioBuff(action.file, player, sound);
                        soundPool.Insert(0, buff);
                        if (soundPool.Count > 20)
                        {
                            IAudioBuff remove = soundPool[soundPool.Count - 1];
                            remove.buff.Dispose();
                            remove.player.Dispose();
                            soundPool.Remove(remove);
                        }
                    }
                    // A cached effect is rewound and replayed even if it is still sounding. Each
                    // path has one WaveOut, so the same effect restarts rather than overlapping
                    // itself. Volume 100 maps to 1.0f.
                    buff.player.Resume();
                    buff.buff.Position = 0;
                    buff.player.Volume = action.volum * 1.0f / 100.0f;
                    buff.player.Play();
                }
                catch (Exception e)
                {
                    Console.WriteLine("SE error: " + action.file + " : " + e.Message);
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void VoicePlay(string path, int volume)
        {
            try
            {
                // Stopping and reopening replaces any voice line already playing.
                voice.Stop();
                voice.Open(new System.Uri(IVal.BasePath + path));
                voice.Volume = volume * 1.0 / 100.0;
                voice.Play();
            }
            catch (Exception e)
            {
                Console.WriteLine("Voice error: " + path + " : " + e.Message);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void VoiceStop()
        {
            voice.Stop();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void BGMFade(int time)
        {
            // Seconds times IVal.FPS gives frames. For example, 2 seconds at 60 FPS is 120 update
            // calls. A time of 0 stops the channel on the next update: the count becomes -1, and
            // float division by zero raises no exception.
            BGMFadeTime = time * IVal.FPS;
            BGMFadeTimeMax = time * IVal.FPS;
            BGMFadeDo = true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void FadeBGM()
        {
            if (!BGMFadeDo)
            {
                return;
            }
            // Example: with max 120 and volume 80, the first call gives 119/120 × 80 ≈ 79.3, which
            // sets 0.793. On the 120th call the count reaches 0 and the channel is stopped and
            // closed instead of being set to zero volume.
            BGMFadeTime--;
            float per = (float)BGMFadeTime / (float)BGMFadeTimeMax;
            float vol = BGMVolume * per;
            if (BGMFadeTime <= 0)
            {
                BGMFadeTime = 0;
                BGMFadeDo = false;
                BGMStop();
                return;
            }
            bgm.Volume = vol / 100.0;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void BGSFade(int time)
        {
            BGSFadeTime = time * IVal.FPS;
            BGSFadeTimeMax = time * IVal.FPS;
            BGSFadeDo = true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void FadeBGS()
        {
            if (!BGSFadeDo)
            {
                return;
            }
            // Same countdown as FadeBGM, applied to the background-sound channel.
            BGSFadeTime--;
            float per = (float)BGSFadeTime / (float)BGSFadeTimeMax;
            float vol = BGSVolume * per;
            if (BGSFadeTime <= 0)
            {
                BGSFadeTime = 0;
                BGSFadeDo = false;
                BGSStop();
                return;
            }
            bgs.Volume = vol / 100f;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void update()
        {
            // Fades only advance while this is called. It runs on the caller's thread, which is
            // where the MediaPlayer objects are used.
            FadeBGM();
            FadeBGS();
        }
        /// <summary>
        /// Holds the path key with its output device and reader. Both are disposed together when
        /// evicted.
        /// </summary>
        private class IAudioBuff
        {
            public string file;
            public WaveOut player;
            public AudioFileReader buff;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public IAudioBuff(string file, WaveOut player, AudioFileReader buff)
            {
                this.file = file;
                this.player = player;
                this.buff = buff;
            }
        }
        /// <summary>
        /// A queued effect request. volum is on the same 0–100 scale as the other channels.
        /// </summary>
        private class IAudioAction
        {
            public string file;
            public int volum;
        }
    }
}
