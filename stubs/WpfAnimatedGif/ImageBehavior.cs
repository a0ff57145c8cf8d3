// Stand-in for the WpfAnimatedGif package, which no registry here serves: it holds only the member that
// the setup's pages call, and plays a GIF's frames in an Image, looping.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        /// <summary>
        /// Shows source in image and, when it is a GIF of several frames, animates them forever with
        /// each frame's own delay.
        /// </summary>
        public static void SetAnimatedSource(Image image, ImageSource source)
        {
            image.BeginAnimation(Image.SourceProperty, null);
            image.Source = source;

            BitmapImage bitmap = source as BitmapImage;
            if (bitmap == null || bitmap.UriSource == null)
                return;

            BitmapDecoder decoder = BitmapDecoder.Create(bitmap.UriSource, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            if (!(decoder is GifBitmapDecoder) || decoder.Frames.Count < 2)
                return;

            int width = decoder.Frames[0].PixelWidth, height = decoder.Frames[0].PixelHeight;
            BitmapMetadata screen = decoder.Metadata;
            if (screen != null && screen.ContainsQuery("/logscrdesc/Width"))
            {
                width = Convert.ToInt32(screen.GetQuery("/logscrdesc/Width"));
                height = Convert.ToInt32(screen.GetQuery("/logscrdesc/Height"));
            }

            ObjectAnimationUsingKeyFrames animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            BitmapSource canvas = null;
            TimeSpan time = TimeSpan.Zero;

            foreach (BitmapFrame frame in decoder.Frames)
            {
                BitmapMetadata metadata = (BitmapMetadata)frame.Metadata;
                Rect rect = new Rect(Query(metadata, "/imgdesc/Left"), Query(metadata, "/imgdesc/Top"), frame.PixelWidth, frame.PixelHeight);

                // Each frame is drawn over the picture the frames before it left.
                BitmapSource picture = Render(width, height, canvas, rect, frame, false);
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(picture, KeyTime.FromTimeSpan(time)));

                // Disposal 2 clears the frame's area for the next one; 3 brings back what was there before it.
                int disposal = Query(metadata, "/grctlext/Disposal");
                if (disposal == 2)
                    canvas = Render(width, height, picture, rect, null, true);
                else if (disposal != 3)
                    canvas = picture;

                int delay = Query(metadata, "/grctlext/Delay");
                time += TimeSpan.FromMilliseconds((delay > 0 ? delay : 10) * 10);
            }

            animation.Duration = time;
            image.BeginAnimation(Image.SourceProperty, animation);
        }

        private static int Query(BitmapMetadata metadata, string query)
        {
            return metadata != null && metadata.ContainsQuery(query) ? Convert.ToInt32(metadata.GetQuery(query)) : 0;
        }

        private static BitmapSource Render(int width, int height, BitmapSource under, Rect rect, BitmapSource frame, bool clearRect)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                if (under != null)
                {
                    if (clearRect)
                        context.PushClip(new CombinedGeometry(GeometryCombineMode.Exclude,
                            new RectangleGeometry(new Rect(0, 0, width, height)), new RectangleGeometry(rect)));
                    context.DrawImage(under, new Rect(0, 0, width, height));
                    if (clearRect)
                        context.Pop();
                }
                if (frame != null)
                    context.DrawImage(frame, rect);
            }

            RenderTargetBitmap target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            target.Render(visual);
            target.Freeze();
            return target;
        }
    }
}
