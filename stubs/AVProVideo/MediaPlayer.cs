// Stand-in for AVPro Video 1.x: MediaPlayer (headless: it keeps the file it opened and its play state; every file lasts 60 s).
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL,
            RelativeToProjectFolder,
            RelativeToStreamingAssetsFolder,
            RelativeToDataFolder,
            RelativeToPersistentDataFolder
        }

        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;

        /// <summary>The location and path of the file last opened (for tests); the path is "" when none is open.</summary>
        public FileLocation m_VideoLocation = FileLocation.AbsolutePathOrURL;
        public string m_VideoPath = "";

        readonly HeadlessMediaControl player = new HeadlessMediaControl();
        MediaPlayerEvent events;

        public IMediaControl Control { get { return player; } }
        public IMediaInfo Info { get { return player; } }
        public MediaPlayerEvent Events { get { return events ?? (events = new MediaPlayerEvent()); } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            if (string.IsNullOrEmpty(path)) return false;
            m_VideoLocation = location;
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            player.Open();
            if (autoPlay) player.Play();
            return true;
        }

        public void CloseVideo()
        {
            player.Close();
            m_VideoPath = "";
        }

        public void Play() { player.Play(); }

        // Stop halts playback where it is, as Pause does.
        public void Stop() { player.Pause(); }

        // Playing advances on the engine stand-in's clock; at the end it stops (or loops) and raises FinishedPlaying.
        void Update()
        {
            if (player.Advance(Time.deltaTime * 1000f))
                Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }
    }
}
