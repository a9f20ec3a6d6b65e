/*
 * A bindable model of a structure in a parent–child tree, with a type and an attraction, that also
 * drives playback of its audio guide. PlayAudio switches between playing the content's audio guide
 * path and stopping, using the shared CrossMediaManager player. While playing, a half-second timer
 * copies the player's duration and position into Duration, Maximum and PositionTrack for a bound
 * slider, and it stops once IsPlaying turns false. The player's finished event clears IsPlaying,
 * which also switches IconPlayPause back to the play icon.
 */
using MediaManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using ZXing.Client.Result;

namespace DalriVik.Models
{
    public class Structure : BaseModel, INotifyPropertyChanged
    {
        private bool isPlaying = false;
        TimeSpan _duration;
        TimeSpan _positionTrack;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Starts at 100 so that a bound slider has a positive range before the first duration
        /// arrives.
        /// </summary>
        double maximum = 100.0;

        public Structure() 
        {

        }

        public StructureType type { get; set; }

        //IsPlaying property
        public bool IsPlaying
        {
            get { return isPlaying; }
            // Notifies IconPlayPause as well, because that getter is derived from isPlaying.
            set 
            { 
                isPlaying = value;
                OnPropertyChanged("IsPlaying");
                OnPropertyChanged("IconPlayPause");
            }
        }
        //Icon play Pause
        public string IconPlayPause
        {
            get
            {
                return isPlaying ? "pause_icon.png" : "play_icon.png";
            }
        }

        //Durata del file audio
        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                _duration = value;
                OnPropertyChanged("Duration");
            }
        }

        //Posizione nella traccia audio
        public TimeSpan PositionTrack
        {
            get { return _positionTrack; }
            set
            {
                _positionTrack = value;
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("PositionTrack")); }
            }
        }


        //Slide position
        public double Maximum
        {
            get { return maximum; }
            set 
            {
                // Values of zero or less are ignored. A duration the player does not yet know (0
                // seconds) therefore leaves the previous maximum in place.
                if (value > 0.0)
                {
                    maximum = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Maximum"));
                }
            }
        }

        public async void PlayAudio()
        {

            var mediaManager = CrossMediaManager.Current;
            
            // A second call while playing stops playback rather than restarting it.
            if (this.isPlaying)
            {

                await CrossMediaManager.Current.Stop();
                this.IsPlaying = false;
            } else {
                await mediaManager.Play(content.audio_guide.path);
                IsPlaying = true;

            }


            // Returning false ends the timer. Every call starts a new timer; after a stop, the
            // timer runs once at 500 ms, copies the values and then ends.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                Duration = mediaManager.Duration;
                Maximum = _duration.TotalSeconds;
                PositionTrack = mediaManager.Position;
                return this.IsPlaying;
            });

            //Aspetta che la traccia audio sia completata e setta il Play a false
            mediaManager.MediaItemFinished -= Current_MediaItemFinished;
            mediaManager.MediaItemFinished += Current_MediaItemFinished;
        
        }

        void Current_MediaItemFinished(object sender, MediaManager.Media.MediaItemEventArgs args)
        {
            IsPlaying = false;

        }

        public List<Structure> children { get; set; }

        public Structure parent { get; set; }

        public Attraction attraction { get; set; }
    }
}
