/*
 * Plays sound effects and looping background music through the AndroidNativeAudio and ANAMusic
 * calls, and keeps the player's sound and music switches in PlayerPrefs. Start reads those
 * switches, then loads 46 tone clips and 7 music tracks by enum name. PlayTone only queues a tone,
 * once per tone type, and Update plays the whole queue every sixth frame. Music keeps one current
 * track that PlayMusic can switch. Playback starts only while music is on, and the MusicStatus
 * setter starts or pauses it. Other scripts reach the manager through the static Instance.
 */
using System;
using UnityEngine;

namespace QuameVik
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy. It is null before Awake runs and after the object
        /// is destroyed.
        /// </summary>
        public static AudioManager Instance;
        /// <summary>
        /// Tones requested since the last flush, in request order. toneQueueIndex counts the filled
        /// slots, and toneFlagArray marks which tone types are already queued, so each type appears
        /// at most once.
        /// </summary>
        ToneType[] toneQueue = new ToneType[20];
        int toneQueueIndex = 0;
        int[] toneFlagArray;
        int[] toneIdArray;
        int[] musicIdArray;
        /// <summary>
        /// These hold plugin ids returned by ANAMusic.load, not enum values. After Start,
        /// currentMusicId is the id of the first track.
        /// </summary>
        int currentMusicId = 0;
        int homeMusicId = 0;
        int fightMusicId = 0;
        bool musicStatus = false;
        bool soundStatus = false;
        void Awake()
        {
            Instance = this;
        }
        void OnDestroy()
        {
            Instance = null;
        }
        // Use this for initialization
        void Start()
        {
            // The saved switches are read first, so soundStatus and musicStatus hold the player's
            // choice before any clip loads.
            InitSoundStatus();
            AndroidNativeAudio.makePool(10);
            toneIdArray = new int[46];
            toneFlagArray = new int[46];
            for (int i = 0; i < 46; i++)
            {
                // The enum member's name becomes the file name, so each ToneType from 0 to 45
                // needs a matching clip. The returned id is stored at the tone's integer value.
                toneIdArray[i] = AndroidNativeAudio.load("sound/tone/" + (ToneType)i + ".mp3");
            }

            musicIdArray = new int[7];
            for (int i = 0; i < 7; i++)
            {
                musicIdArray[i] = ANAMusic.load("sound/music/" + (MusicType)i + ".mp3");
                ANAMusic.setPlayInBackground(musicIdArray[i], false);
            }
            currentMusicId = musicIdArray[0];
        }

        void Update()
        {

            // Tones are batched. Requests made in between are played together on the next frame
            // divisible by six, e.g. frames 12 and 18. Each flag is then cleared so that tone can
            // be queued again.
            if (Time.frameCount % 6 == 0)
            {
                for (int i = 0; i < toneQueueIndex; i++)
                {
                    ToneType t = toneQueue[i];
                    AndroidNativeAudio.play(toneIdArray[(int)t], 1f, -1, 1, 0, 1f);
                    toneFlagArray[(int)t] = 0;
                }
                toneQueueIndex = 0;
            }
        }

        /// <summary>
        /// MusicType.Max keeps the current track. A chosen track is stored even while music is off,
        /// so turning MusicStatus on later plays it.
        /// </summary>
        public void PlayMusic(MusicType musicType = MusicType.Max)
        {
            if (musicType != MusicType.Max)
            {
                currentMusicId = musicIdArray[(int)musicType];
            }
            if (!musicStatus)
            {
                return;
            }
            // Playback always restarts from position zero and loops.
            ANAMusic.seekTo(currentMusicId, 0);
            ANAMusic.setLooping(currentMusicId, true);
            ANAMusic.play(currentMusicId);
        }

        public void StopMusic()
        {
            // Only the current track is paused. Its id is kept for the next PlayMusic.
            ANAMusic.pause(currentMusicId);
        }

        public void SetMusicVolume(float volume)
        {
            // Only the current track's volume is changed.
            ANAMusic.setVolume(currentMusicId, volume);
        }

        public void PlayTone(ToneType type)
        {
            if (!soundStatus)
            {
                return;
            }
            // A tone already waiting in the queue is ignored until the next flush.
            if (toneFlagArray[(int)type] == 0)
            {
                toneQueue[toneQueueIndex] = type;
                toneFlagArray[(int)type] = 1;
                toneQueueIndex++;
            }
        }

        public void PlayRandomTone(ToneType baseTone, int range)
        {
            // With ints, Random.Range excludes the upper bound, so a range of 3 picks baseTone,
            // baseTone+1 or baseTone+2.
            PlayTone(baseTone + UnityEngine.Random.Range(0, range));
        }

        public void PlayRandomMusic(MusicType baseMusic, int range)
        {
            PlayMusic(baseMusic + UnityEngine.Random.Range(0, range));
        }

        public bool MusicStatus
        {
            get
            {
                return musicStatus;
            }
            set
            {
                // The setter saves the choice and then starts or pauses the current track at once.
                musicStatus = value;
                if (musicStatus)
                {
                    PlayerPrefs.SetInt("music", 1);
                    PlayMusic();
                }
                else
                {
                    PlayerPrefs.SetInt("music", 0);
                    StopMusic();
                }
            }
        }

        public bool SoundStatus
        {
            get
            {
                return soundStatus;
            }
            set
            {
                soundStatus = value;
                if (soundStatus)
                {
                    PlayerPrefs.SetInt("sound", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("sound", 0);
                }
            }
        }

        /// <summary>
        /// A missing key counts as enabled and is written as 1. Otherwise any nonzero stored value
        /// means enabled.
        /// </summary>
        void InitSoundStatus()
        {
            if (!PlayerPrefs.HasKey("sound"))
            {
                PlayerPrefs.SetInt("sound", 1);
                soundStatus = true;
            }
            else
            {
                soundStatus = PlayerPrefs.GetInt("sound") != 0;
            }

            if (!PlayerPrefs.HasKey("music"))
            {
                PlayerPrefs.SetInt("music", 1);
                musicStatus = true;
            }
            else
            {
                musicStatus = PlayerPrefs.GetInt("music") != 0;
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Going to the background pauses all music. On return, music resumes only if the music
            // switch is on.
            if (pauseStatus)
            {
                ANAMusic.pauseAll();
            }
            else if (musicStatus)
            {
                ANAMusic.resumeAll();
            }
        }
    }
}
