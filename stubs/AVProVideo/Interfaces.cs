// Stand-in for AVPro Video 1.x: IMediaControl and IMediaInfo, with the members src calls.
namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        float GetCurrentTimeMs();
        float GetVolume();
        bool IsPlaying();
        void MuteAudio(bool bMute);
        void Pause();
        void Play();
        void Seek(float timeMs);
        void SetLooping(bool bLooping);
        void SetVolume(float volume);
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }
}
