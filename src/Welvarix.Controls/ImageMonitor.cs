using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Welvarix.FrameBase.Utility;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.FrameBase.Core;

namespace Welvarix.Controls
{
    public class ImageMonitor : System.Windows.Controls.Image
    {
        private string _ImagePath;
        private string _ImageGuid;
        public static readonly DependencyProperty MonitorLocationProperty;
        public static readonly DependencyProperty MonitorFileProperty;

        /// <summary>
        /// Static, so setting IsDesignMode on any instance turns refreshing on or off for every
        /// ImageMonitor at once.
        /// </summary>
        public static bool IsEnableDesignMode;
        private readonly DispatcherTimer timer = new DispatcherTimer();

        public string MonitorLocation
        {
            get { return (string)GetValue(MonitorLocationProperty); }
            set { SetValue(MonitorLocationProperty, value); }
        }

        public string MonitorFile
        {
            get { return (string)GetValue(MonitorFileProperty); }
            set { SetValue(MonitorFileProperty, value); }
        }

        public bool IsDesignMode 
        {
            get { return IsEnableDesignMode; }
            set { IsEnableDesignMode = value; }
        }

        public string ImageGuid
        {
            get { return _ImageGuid; }
        }

        static ImageMonitor()
        {
            MonitorLocationProperty = DependencyProperty.Register(
                "MonitorLocation",
                typeof(string),
                typeof(ImageMonitor),
                new UIPropertyMetadata(Compass.WelvarixImageCacheDir));

            MonitorFileProperty = DependencyProperty.Register(
                "MonitorFile",
                typeof(string),
                typeof(ImageMonitor),
                new UIPropertyMetadata("Monitor.png"));
        }


        public ImageMonitor()
        {
            timer.Tick += timer_Tick;
            // Reloads every 5 seconds.
            timer.Interval = new TimeSpan(0, 0, 5);
            MinHeight = 25;
            MinWidth = 25;
            // Uid and ImageGuid get fresh GUIDs, so each instance is distinct.
            Uid = Guid.NewGuid().ToString();
            _ImagePath = string.Empty;
            _ImageGuid = Guid.NewGuid().ToString();

            this.Loaded += ImageMonitor_Loaded;
            // Loaded starts the timer again when the control comes back.
            this.Unloaded += delegate { timer.Stop(); };
        }

        void ImageMonitor_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsDesignMode)
            {
                RefreshImageControl();
            }
            // The timer starts even in design mode. Its ticks then do nothing until IsDesignMode
            // is cleared.
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (!IsDesignMode)
            {
                RefreshImageControl();
            }
        }

        /// <summary>
        /// With the defaults this is the image cache directory joined with "Monitor.png".
        /// </summary>
        public string MonitorFileFullName
        {
            get { return Path.Combine(MonitorLocation, MonitorFile); }
        }

        public string ImagePath
        {
            get
            {
                return _ImagePath;
            }
            // An existing file is shown at once. Otherwise only the file name is kept and looked
            // up in the project's output resource folder.
            set
            {
                _ImagePath = value;
                if (File.Exists(_ImagePath))
                {
                    SetImageSource(_ImagePath);
                }
                else
                {
                    _ImagePath = GetImagePath(value);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the name is empty or the cache has no output path.
        /// Otherwise it returns the resource-folder path and, when that file is there, sets Source
        /// from it.
        /// </summary>
        private string GetImagePath(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                var name = Path.GetFileName(filename);
                // The cache key is "Welvarix" followed by the output path constant.
                var key = string.Format("{0}{1}", "Welvarix", WelvarixConstWord.RobotOutputFilePath);
                var cache = WelvarixContextManager.GetContext().GetCurrentCache(key);
                if (cache == null || cache.ToString() == string.Empty)
                    return string.Empty;
                var directory = Path.Combine(cache.ToString(), "Resources\\ImageMonitorMonitorFile");
                if (string.IsNullOrEmpty(name))
                {
                    return string.Empty;
                }
                else
                {
                    var full_filename = Path.Combine(directory, name);
                    if (File.Exists(full_filename)) Source = GetImageSource(full_filename);
                    return full_filename;
                }
            }
            return string.Empty;
        }

        private void SetImageSource(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                Source = GetImageSource(filename);
            }
        }

        private ImageSource GetImageSource(string filename)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // The file is read fully into memory so no handle stays open on it, and the watched
            // file can be replaced between ticks.
            byte[] imageBytes = File.ReadAllBytes(filename);
            MemoryStream memoryStream = new MemoryStream(imageBytes);
            bitmap.StreamSource = memoryStream;
            // The bitmap decodes from the in-memory stream, not from the file on disk, all at once
            // here, so bad data fails in this call and not later while drawing.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            return bitmap;
        }

        /// <summary>
        /// The monitored file always wins. ImagePath is shown only while MonitorFileFullName does
        /// not exist, and nothing changes if neither exists. A file that cannot be read or decoded
        /// yet, such as one being written, keeps the last image until the next tick.
        /// </summary>
        private void RefreshImageControl()
        {
            try
            {
                if (File.Exists(MonitorFileFullName)) {
                    Source = GetImageSource(MonitorFileFullName);
                }
                else
                {
                    if (File.Exists(ImagePath))
                    {
                        Source = GetImageSource(ImagePath);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
