// Stand-in for XNA's Video and VideoPlayer (Microsoft.Xna.Framework.Media): in MonoGame 3.8.3 DesktopGL
// both constructors throw NotImplementedException, and video playback is a device this platform lacks.
// A plain stand-in: a Video is loaded from an .xnb that names VideoReader below (its length and frame
// size); the player "plays" it on a clock for its length, loops when asked, reports its MediaState and
// hands out a blank texture of the video's size. These types take the place of MonoGame's own (CS0436).
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        internal GraphicsDevice GraphicsDevice;

        public TimeSpan Duration { get; internal set; }

        public int Width { get; internal set; }

        public int Height { get; internal set; }
    }

    /// <summary>
    /// Reads a Video: its duration in milliseconds, width and height (Int32 each).
    /// </summary>
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            Video video = new Video();
            video.Duration = TimeSpan.FromMilliseconds(input.ReadInt32());
            video.Width = input.ReadInt32();
            video.Height = input.ReadInt32();
            video.GraphicsDevice = ((IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            return video;
        }
    }

    public sealed class VideoPlayer : IDisposable
    {
        readonly Stopwatch clock = new Stopwatch();
        Video video;
        Texture2D frame;

        public bool IsLooped { get; set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Playing until the video's length has run, unless it loops.
        /// </summary>
        public MediaState State
        {
            get
            {
                if (video == null || !clock.IsRunning)
                    return MediaState.Stopped;

                if (clock.Elapsed >= video.Duration)
                {
                    if (!IsLooped)
                    {
                        clock.Reset();
                        return MediaState.Stopped;
                    }
                    clock.Restart();
                }
                return MediaState.Playing;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            clock.Restart();
        }

        public void Stop()
        {
            clock.Reset();
        }

        /// <summary>
        /// The current frame: a blank texture of the video's size.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (frame == null || frame.Width != video.Width || frame.Height != video.Height)
            {
                frame = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
                Color[] pixels = new Color[video.Width * video.Height];
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = Color.Black;
                frame.SetData(pixels);
            }
            return frame;
        }

        public void Dispose()
        {
            if (frame != null)
                frame.Dispose();
            IsDisposed = true;
        }
    }
}
