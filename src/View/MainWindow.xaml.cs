/*
 * Main window that restores its position, size and topmost flag from an XML file when constructed,
 * and writes them back when closing. The file name is relative, so it resolves against the
 * process's current directory. With no file, the window opens at 400 by 500 with a fresh config.
 */
using System.Windows;
using System.Windows.Input;
using WTwitter.ViewModel;
using WTwitter.Model.UserData;
using WTwitter.View.Config;
using System.IO;
using System.Xml.Serialization;

namespace WTwitter.View
{
    public partial class MainWindow : Window
    {
        WindowConfig _config;
        string _configFileName = "MainWindowConfig.xml";

        public MainWindow(MainWindowViewModel viewModel)
        {
            if (File.Exists(_configFileName))
            {
                var serializer = new XmlSerializer(typeof(WindowConfig));
                using (FileStream stream = new FileStream(_configFileName, FileMode.Open))
                {
                    _config = serializer.Deserialize(stream) as WindowConfig;
                }

                this.Top = _config.Top;
                this.Left = _config.Left;
                this.Height = _config.Height;
                this.Width = _config.Width;
                this.Topmost = _config.IsTopMost;
            }
            else
            {
                _config = new WindowConfig();
                this.Height = 500;
                this.Width = 400;
            }
            this.DataContext = viewModel;
            this.InitializeComponent();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Values are copied into the config before serializing so the next start restores
            // them; FileMode.Create overwrites any earlier file.
            _config.Top = this.Top;
            _config.Left = this.Left;
            _config.Height = this.Height;
            _config.Width = this.Width;
            _config.IsTopMost = this.Topmost;

            var serializer = new XmlSerializer(typeof(WindowConfig));
            using (FileStream stream = new FileStream(_configFileName, FileMode.Create))
            {
                serializer.Serialize(stream, _config);
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// DragMove works only while the left button is down, which holds during this handler, so
        /// the window can be dragged by the area this handler is attached to.
        /// </summary>
        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
