/*
 * Plays a single Url through the shared CrossMediaManager player and mirrors the player's state
 * into bindable properties for a view. The playPauseAudio and stopAudio commands run
 * PerformPlayAudio and PerformStopAudio. A fresh start subscribes three player event handlers,
 * which then keep Duration, DurationString, CurrentTime and CurrentTimeString up to date, and a
 * stop unsubscribes them. AudioIcon switches between two values to follow whether playback was
 * last started or paused. ChangeAudioPosition seeks in seconds, the same unit as CurrentTime.
 */
using System;
using System.Windows.Input;
using MediaManager;
using System.Threading.Tasks;
using MediaManager.Playback;
using Xamarin.Forms;
using MediaManager.Media;

namespace DalriVik.ViewModels
{
    public class AudioPlayerViewModel : BaseViewModel
    {

        private string _url;
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
                OnPropertyChanged("Url");
            }
        }

        private bool _hasAudio;
        public bool HasAudio
        {
            get
            {
                return _hasAudio;
            }
            set
            {
                _hasAudio = value;
                OnPropertyChanged("HasAudio");
            }
        }




        #region Commands

        public ICommand playPauseAudio
        {
            get; set;
        }


        public ICommand stopAudio
        {
            get; set;
        }

        #endregion


        private string _audioIcon;
        public string AudioIcon
        {
            get
            {
                return _audioIcon;
            }
            set
            {
                _audioIcon = value;
                OnPropertyChanged("AudioIcon");
            }
        }

        private string _audioTitle;
        public string AudioTitle
        {
            get
            {
                return _audioTitle;
            }
            set
            {
                _audioTitle = value;
                OnPropertyChanged("AudioTitle");
            }
        }

        private int _currentTime;
        public int CurrentTime
        {
            get
            {
                return _currentTime;
            }
            set
            {
                _currentTime = value;
                OnPropertyChanged("CurrentTime");
            }
        }

        private string _currentTimeString = "0.00";
        public string CurrentTimeString
        {
            get
            {
                return _currentTimeString;
            }
            set
            {
                _currentTimeString = value;
                OnPropertyChanged("CurrentTimeString");
            }
        }


        /// <summary>
        /// Held as a double but read back truncated to whole seconds.
        /// </summary>
        private double _duration = 100;
        public int Duration
        {
            get
            {
                return (int)_duration;
            }
            set
            {
                // A value of 0 is dropped, but PropertyChanged still fires. A state change with no
                // known length therefore leaves Duration at its last nonzero value, which is 100
                // before any media reports a length.
                if (value != 0)
                {
                    _duration = value;

                }
                OnPropertyChanged("Duration");


            }
        }

        private string _durationString = "-.--";
        public string DurationString
        {
            get
            {
                return _durationString;
            }
            set
            {
                _durationString = value;
                OnPropertyChanged("DurationString");


            }
        }

        public AudioPlayerViewModel()
        {
            // Starts with the icon value that stop and item-finished restore when playback is not
            // running, then builds the commands so they exist as soon as the object does.
            AudioIcon = "\uf04b";
            setCommandAudio();
        }




        /// <summary>
        /// Runs on every player state change and rereads the length from the player, so Duration
        /// and DurationString fill in once the media reports it.
        /// </summary>
        private void Audio_State_Changed(object sender, StateChangedEventArgs e)
        {

            Duration = (int)CrossMediaManager.Current.Duration.TotalSeconds;

            // Seconds are zero-padded, as in the position string, so 3 min 5 s shows as "3.05".
            DurationString = CrossMediaManager.Current.Duration.Minutes + "." + CrossMediaManager.Current.Duration.Seconds.ToString("00");

        }

        /// <summary>
        /// Turns the player position into whole seconds and a minutes.seconds string. For 65 s,
        /// Minutes is 1 and Seconds is 5; since sec &lt; 10, a padding zero is added and the string
        /// is "1.05". For 72 s it is "1.12". TimeSpan.Minutes excludes hours, so 3725 s also shows
        /// as "2.05".
        /// </summary>
        private void Current_PositionChanged(object sender, MediaManager.Playback.PositionChangedEventArgs e)
        {
            TimeSpan timeSpan = CrossMediaManager.Current.Position;
            CurrentTime = (int)timeSpan.TotalSeconds;

            int min = timeSpan.Minutes;
            int sec = timeSpan.Seconds;

            if (sec < 10)
            {
                CurrentTimeString = min + ".0" + sec;
            }
            else
            {
                CurrentTimeString = min + "." + sec;
            }


        }


        /// <summary>
        /// Seeks to Position seconds, so a value taken from CurrentTime maps straight back to the
        /// same point.
        /// </summary>
        public async void ChangeAudioPosition(double Position)
        {

            CrossMediaManager.Current.SeekTo(TimeSpan.FromSeconds(Position));

        }

        /// <summary>
        /// If the player is playing, prepared or buffering, this toggles play/pause and flips
        /// AudioIcon between its two values. In any other state it starts Url with freshly attached
        /// handlers.
        /// </summary>
        public async void PerformPlayAudio()
        {
            if (CrossMediaManager.Current.IsPlaying() || CrossMediaManager.Current.IsPrepared() || CrossMediaManager.Current.IsBuffering())
            {
                await CrossMediaManager.Current.PlayPause();
                if (AudioIcon == "\uf04b")
                    AudioIcon = "\uf04c";
                else
                    AudioIcon = "\uf04b";
            }
            else
            {
                // Handlers are added on every fresh start, once: any left from a start that ran to
                // its end are removed first, and a stop removes them all.
                CrossMediaManager.Current.StateChanged -= Audio_State_Changed;
                CrossMediaManager.Current.StateChanged += Audio_State_Changed;
                CrossMediaManager.Current.MediaItemFinished -= Current_MediaItemFinished;
                CrossMediaManager.Current.MediaItemFinished += Current_MediaItemFinished;
                await CrossMediaManager.Current.Play(Url);
                // Position updates are attached only after Play(Url) has returned.
                CrossMediaManager.Current.PositionChanged -= Current_PositionChanged;
                CrossMediaManager.Current.PositionChanged += Current_PositionChanged;

                AudioIcon = "\uf04c";
            }
        }


        /// <summary>
        /// Stops the player, restores the idle icon and detaches all three handlers. A later
        /// PerformPlayAudio that finds the player not playing, prepared or buffering attaches them
        /// again.
        /// </summary>
        public async Task PerformStopAudio()
        {

            await CrossMediaManager.Current.Stop();
            AudioIcon = "\uf04b";
            CrossMediaManager.Current.StateChanged -= Audio_State_Changed;
            CrossMediaManager.Current.MediaItemFinished -= Current_MediaItemFinished;
            CrossMediaManager.Current.PositionChanged -= Current_PositionChanged;

        }


        private void setCommandAudio()
        {
            // Both commands call their methods without awaiting them, so Execute returns before
            // the play or stop has finished.
            playPauseAudio = new Command(async () =>
            {
                PerformPlayAudio();

            });

            stopAudio = new Command(async () =>
            {
                PerformStopAudio();


            });
        }

        /// <summary>
        /// Stops the player and restores the idle icon when the current item finishes. Unlike
        /// PerformStopAudio, it leaves the three handlers attached.
        /// </summary>
        private async void Current_MediaItemFinished(object sender, MediaItemEventArgs e)
        {
            await CrossMediaManager.Current.Stop();
            AudioIcon = "\uf04b";

        }
    }
}
