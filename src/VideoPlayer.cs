/*
 * Drives one AVPro MediaPlayer from a uGUI control bar. Play opens a file and shows the top and
 * bottom panels, a play toggle starts or stops playback, and two sliders seek and set the volume.
 * Each frame Update copies the playback position into the seek slider and time label, and records
 * the value it wrote so the slider callbacks can tell a user drag from that write. Update also
 * counts idle time and slides the panels off screen with DOTween after HideUITime seconds, while
 * HideUI toggles them by hand. The finished-playing event only resets the toggle once Start has
 * registered the listener.
 */
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
    public class VideoPlayer : MonoBehaviour
    {
        public static VideoPlayer Init;
        private string VideoPath;
        public DisplayUGUI VideoTexture;
        public MediaPlayer _mediaPlayer;
        public Slider _videoSeekSlider;
        public Slider _audioVolumeSlider;
        /// <summary>
        /// Last seek position written by Update, as a 0–1 fraction of the duration.
        /// OnVideoSeekSlider skips seeking while the slider still holds this value, so the
        /// per-frame write does not seek the video back into itself.
        /// </summary>
        private float _setVideoSeekSliderValue;
        /// <summary>
        /// Plays the same role for volume. Play sets it from the player so that its own slider
        /// assignment does not echo back as a SetVolume call.
        /// </summary>
        private float _setAudioVolumeSliderValue;
        /// <summary>
        /// Remembers whether playback was running when a scrub began, so OnVideoSliderUp resumes
        /// only in that case.
        /// </summary>
        private bool _wasPlayingOnScrub;
        public Text SeekText;
        private string VideoTime = string.Empty;
        public Toggle StartBtn;
        /// <summary>
        /// Seconds without a held left mouse button, counted while the panels are shown, before
        /// they slide away.
        /// </summary>
        private float HideUITime = 3;

        public RectTransform TopUI;
        public RectTransform BottomUI;

        private float timing = 0; //计时器

        public void Play(string FilePath)
        { 
            VideoPath = FilePath;
            // Clearing the cached length makes Update format the new video's duration on its first
            // frame that has a positive duration.
            VideoTime = string.Empty;
            _mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL,VideoPath,true);
            _mediaPlayer.m_AutoOpen = true;
            _mediaPlayer.m_AutoStart = false;
            _mediaPlayer.Control.MuteAudio(false);
            _mediaPlayer.Control.SetLooping(false);
            var Volume = _mediaPlayer.Control.GetVolume();
            // Stored before the slider is assigned, so OnAudioVolumeSlider sees an equal value and
            // skips.
            _setAudioVolumeSliderValue = Volume;
            _audioVolumeSlider.value = Volume;
            // Slides both panels back to anchored y 0, the shown position, over half a second.
            TopUI.DOAnchorPosY(0, 0.5f, true);
            BottomUI.DOAnchorPosY(0, 0.5f, true);
            // Setting isOn from false fires the toggle's value-changed callbacks. When the toggle
            // is already on, no callback would fire, so Play is called directly.
            if (!StartBtn.isOn)
            { 
            StartBtn.isOn = true;
            }else
            {
            _mediaPlayer.Play();
            }
        }

        void Start()
        {
            _mediaPlayer.Events.AddListener(OnMediaPlayerEvent);
        }

        public void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            switch (et)
            {
                case MediaPlayerEvent.EventType.FinishedPlaying:    
                  // Turning the toggle off leaves it ready to restart playback the next time it is
                  // pressed.
                  StartBtn.isOn = false;
                    break;
                  
             }
        }

        public void StartOrStop(Toggle Tog)
        {
            if (Tog.isOn)
            {
                _mediaPlayer.Play();
                // The toggle swaps its own child images by hand: Checkmark shows while playing and
                // Background while stopped.
                Tog.transform.Find("Background").gameObject.SetActive(false);
                Tog.transform.Find("Checkmark").gameObject.SetActive(true);
            }else
            {
                _mediaPlayer.Stop(); 
                Tog.transform.Find("Background").gameObject.SetActive(true);
                Tog.transform.Find("Checkmark").gameObject.SetActive(false);
            }
        }

        public void Stop()
        {
           
           StartBtn.isOn=false;
        }

        public void KeepAspectRatio(Toggle Tog)
        {
            // Toggling enabled around the change re-runs the graphic's enable path, which marks it
            // for a rebuild under the new scale mode.
            VideoTexture.enabled = false;
            if (Tog.isOn)
            {
                // On crops so the video fills the frame while keeping its aspect; off stretches it
                // to fill.
                VideoTexture._scaleMode = ScaleMode.ScaleAndCrop;
                Tog.transform.Find("Label").GetComponent<Text>().text = "铺满";
            }else
            {
                VideoTexture._scaleMode = ScaleMode.StretchToFill;
                Tog.transform.Find("Label").GetComponent<Text>().text = "原始比例";
            }
       
            VideoTexture.enabled = true;

        }

        public void OnVideoSliderDown()
        {
            if (_mediaPlayer)
            {
                // Pausing during the drag stops frames from advancing under the user. The seek
                // runs at once, so a single click on the bar already jumps.
                _wasPlayingOnScrub = _mediaPlayer.Control.IsPlaying();
                if (_wasPlayingOnScrub)
                {
                    _mediaPlayer.Control.Pause();
                }
                OnVideoSeekSlider();
            }
        }

        public void OnVideoSliderUp()
        {
            if (_mediaPlayer && _wasPlayingOnScrub)
            {
                _mediaPlayer.Control.Play();
                _wasPlayingOnScrub = false;
            }
        }

        public void OnVideoSeekSlider()
        {
            if (_mediaPlayer && _videoSeekSlider && _videoSeekSlider.value != _setVideoSeekSliderValue)
            {
                // The 0–1 slider value scales the duration in milliseconds: 0.5 of a 120000 ms
                // video seeks to 60000 ms.
                _mediaPlayer.Control.Seek(_videoSeekSlider.value * _mediaPlayer.Info.GetDurationMs());
            }
        }

        public void OnAudioVolumeSlider()
        {
            if (_mediaPlayer && _audioVolumeSlider && _audioVolumeSlider.value != _setAudioVolumeSliderValue)
            {
                _mediaPlayer.Control.SetVolume(_audioVolumeSlider.value);
            }
        }

        void Update()
        {
            if (_mediaPlayer)
            {
                // Requiring a positive duration keeps the division below from dividing by zero
                // before the media has loaded.
                if (_mediaPlayer.Info != null && _mediaPlayer.Info.GetDurationMs() > 0f)
                {

                    // The total length is formatted once for each video played, on the first frame
                    // that has a positive duration.
                    if (VideoTime == string.Empty)
                    {
                        VideoTime = Helper.GetTimeString(_mediaPlayer.Info.GetDurationMs() / 1000f, false);
                    }
                    var CurrentTime = _mediaPlayer.Control.GetCurrentTimeMs();
                    // For example, 30000 ms into a 120000 ms video gives 0.25.
                    var SliderValue = CurrentTime / (_mediaPlayer.Info.GetDurationMs());
                    _setVideoSeekSliderValue = SliderValue;
                    _videoSeekSlider.value = SliderValue;
                    SeekText.text = Helper.GetTimeString(CurrentTime / 1000f, false) + "/" + VideoTime;
                }
 
            }

            // Holding the left mouse button anywhere keeps the idle timer at zero.
            if (Input.GetMouseButton(0))
            {
            timing = 0;
            }
            // The timer runs only while the top panel sits below y 1, that is, while it is shown.
            if (TopUI.anchoredPosition.y<1)
            {
                timing+=Time.deltaTime;
            }
            if (timing>= HideUITime)
            {
                // Moves each panel one height plus 5 units beyond its anchor, the top one upward
                // and the bottom one downward.
                TopUI.DOAnchorPosY(TopUI.sizeDelta.y + 5, 0.5f, true);
                BottomUI.DOAnchorPosY(-BottomUI.sizeDelta.y-5, 0.5f, true);
            }
        }

        public void Clear()
        {
            // Closes the open media; Play must be called again before anything shows.
            _mediaPlayer.CloseVideo();
        }


        public void HideUI()
        {
            // Exactly 0 means fully shown. A panel still mid-tween counts as hidden, so it is
            // brought back.
            if (TopUI.anchoredPosition.y==0)
            {
                TopUI.DOAnchorPosY(TopUI.sizeDelta.y+5, 0.5f, true);
                BottomUI.DOAnchorPosY(-BottomUI.sizeDelta.y-5, 0.5f, true);
            }else
            {
                TopUI.DOAnchorPosY(0, 0.5f, true);
                BottomUI.DOAnchorPosY(0, 0.5f, true);

            }

        }

    }
