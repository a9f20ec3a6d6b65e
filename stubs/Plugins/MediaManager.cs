// Stand-in for the Plugin.MediaManager package, which no registry here serves. It plays the part of
// the audio device: a player with no sound that keeps its state and a position clock, reads the
// length of a WAV file from its header, and prints one line for each thing it is asked to do.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MediaManager.Media;
using MediaManager.Playback;
using Device = Xamarin.Forms.Device;

namespace MediaManager.Playback
{
    public enum MediaPlayerState { Stopped, Loading, Buffering, Playing, Paused, Failed }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(MediaPlayerState state)
        {
            State = state;
        }

        public MediaPlayerState State { get; }
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(TimeSpan position)
        {
            Position = position;
        }

        public TimeSpan Position { get; }
    }
}

namespace MediaManager.Media
{
    public class MediaItemEventArgs : EventArgs
    {
        public MediaItemEventArgs(string mediaUri)
        {
            MediaUri = mediaUri;
        }

        public string MediaUri { get; }
    }
}

namespace MediaManager
{
    public static class CrossMediaManager
    {
        public static MediaManagerImplementation Current { get; } = new MediaManagerImplementation();
    }

    public class MediaManagerImplementation
    {
        string mediaUri;
        TimeSpan offset;
        DateTime playingSince;
        int clock;

        public MediaPlayerState State { get; private set; }
        public TimeSpan Duration { get; private set; }

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<PositionChangedEventArgs> PositionChanged;
        public event EventHandler<MediaItemEventArgs> MediaItemFinished;

        public TimeSpan Position
        {
            get
            {
                var position = State == MediaPlayerState.Playing ? offset + (DateTime.UtcNow - playingSince) : offset;
                // Position caps at Duration only when a length is known, and the timer's end check
                // needs one too, so anything but a WAV plays on here without end and never raises
                // MediaItemFinished; the plugin's player stops at the media's end and reports it
                // finished.
                return Duration > TimeSpan.Zero && position > Duration ? Duration : position;
            }
        }

        public bool IsPlaying() => State == MediaPlayerState.Playing;
        public bool IsPrepared() => State == MediaPlayerState.Playing || State == MediaPlayerState.Paused || State == MediaPlayerState.Buffering;
        public bool IsBuffering() => State == MediaPlayerState.Buffering || State == MediaPlayerState.Loading;

        public async Task Play(string uri)
        {
            Console.WriteLine("audio: play " + uri);
            mediaUri = uri;
            offset = TimeSpan.Zero;
            setState(MediaPlayerState.Loading);
            Duration = await readDuration(uri);
            // A file that cannot be read still goes on to Playing with a zero Duration, so Failed
            // is never set here; the plugin's player reports Failed when playback cannot start.
            startClock();
        }

        public Task PlayPause()
        {
            Console.WriteLine("audio: " + (IsPlaying() ? "pause" : "play"));
            if (IsPlaying())
            {
                offset = Position;
                clock++;
                setState(MediaPlayerState.Paused);
            }
            else
            {
                startClock();
            }
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            Console.WriteLine("audio: stop");
            offset = TimeSpan.Zero;
            clock++;
            setState(MediaPlayerState.Stopped);
            return Task.CompletedTask;
        }

        public Task SeekTo(TimeSpan position)
        {
            Console.WriteLine("audio: seek to " + (int)position.TotalSeconds + " s");
            offset = position;
            playingSince = DateTime.UtcNow;
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(Position));
            return Task.CompletedTask;
        }

        void setState(MediaPlayerState state)
        {
            State = state;
            StateChanged?.Invoke(this, new StateChangedEventArgs(state));
        }

        // Each start gets its own clock; a pause or stop retires it.
        void startClock()
        {
            playingSince = DateTime.UtcNow;
            setState(MediaPlayerState.Playing);
            int current = ++clock;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (current != clock)
                    return false;
                PositionChanged?.Invoke(this, new PositionChangedEventArgs(Position));
                if (Duration > TimeSpan.Zero && Position >= Duration)
                {
                    Console.WriteLine("audio: finished " + mediaUri);
                    offset = TimeSpan.Zero;
                    clock++;
                    setState(MediaPlayerState.Stopped);
                    MediaItemFinished?.Invoke(this, new MediaItemEventArgs(mediaUri));
                    return false;
                }
                return true;
            });
        }

        // A WAV header gives the data size and the bytes per second; other media keep a zero length.
        static async Task<TimeSpan> readDuration(string uri)
        {
            try
            {
                using (var client = new HttpClient())
                using (var response = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead))
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    var header = new byte[44];
                    int read = 0, n;
                    while (read < header.Length && (n = await stream.ReadAsync(header, read, header.Length - read)) > 0)
                        read += n;
                    if (read < header.Length || Encoding.ASCII.GetString(header, 0, 4) != "RIFF" || Encoding.ASCII.GetString(header, 8, 4) != "WAVE")
                        return TimeSpan.Zero;
                    return TimeSpan.FromSeconds((double)BitConverter.ToUInt32(header, 40) / BitConverter.ToUInt32(header, 28));
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is InvalidOperationException || e is TaskCanceledException)
            {
                Console.WriteLine("audio: cannot load " + uri);
                return TimeSpan.Zero;
            }
        }
    }
}
