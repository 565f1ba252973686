// Stand-in for AVPro Video 1.x: the player behind MediaPlayer.Control and .Info (a clock from 0 to a fixed duration).
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    internal sealed class HeadlessMediaControl : IMediaControl, IMediaInfo
    {
        internal const float OpenedDurationMs = 60000f;

        bool open, playing, looping, muted;
        float timeMs, durationMs, volume = 1f;

        internal void Open()
        {
            open = true;
            playing = false;
            timeMs = 0;
            durationMs = OpenedDurationMs;
        }

        internal void Close()
        {
            open = playing = false;
            timeMs = durationMs = 0;
        }

        /// <summary>Moves the clock on while playing; true when the video has just reached its end (not looping).</summary>
        internal bool Advance(float ms)
        {
            if (!open || !playing) return false;
            timeMs += ms;
            if (timeMs < durationMs) return false;
            if (looping)
            {
                timeMs %= durationMs;
                return false;
            }
            timeMs = durationMs;
            playing = false;
            return true;
        }

        public float GetCurrentTimeMs() { return timeMs; }
        public float GetVolume() { return volume; }
        public bool IsPlaying() { return playing; }
        public void MuteAudio(bool bMute) { muted = bMute; }
        public void Pause() { playing = false; }

        // Playing again at the end starts from the beginning.
        public void Play()
        {
            if (!open) return;
            if (timeMs >= durationMs) timeMs = 0;
            playing = true;
        }

        public void Seek(float timeMs) { this.timeMs = open ? Mathf.Clamp(timeMs, 0, durationMs) : 0; }
        public void SetLooping(bool bLooping) { looping = bLooping; }
        public void SetVolume(float volume) { this.volume = Mathf.Clamp01(volume); }
        public float GetDurationMs() { return durationMs; }
    }
}
