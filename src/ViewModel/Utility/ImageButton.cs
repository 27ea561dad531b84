/*
 * View-model buttons that pair a description, a command and an image. ToggleImageButton adds an
 * off image and an IsOn flag. IsOn raises change notification only when its value actually
 * changes.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WTwitter.ViewModel.Utility
{
    public class ImageButton : ViewModelBase
    {
        static Dictionary<string, BitmapImage> _imageCache = new Dictionary<string, BitmapImage>();

        readonly string _description;
        readonly ICommand _command;
        readonly BitmapImage _image;

        /// <summary>
        /// The description also goes to the base view model constructor; all three values are fixed
        /// after construction.
        /// </summary>
        public ImageButton(string description, ICommand command, BitmapImage image)
            : base(description)
        {
            _description = description;
            _command = command;
            _image = image;
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public ICommand Command
        {
            get { return _command; }
        }

        public BitmapImage Image
        {
            get
            {
                return _image;
            }
        }
    }
    
    class ToggleImageButton : ImageButton
    {
        bool _isOn;
        BitmapImage _alternativeImage;
        /// <summary>
        /// The on image becomes the base Image and the off image becomes AlternativeImage; IsOn
        /// starts false.
        /// </summary>
        public ToggleImageButton(string description, ICommand command, BitmapImage onImage, BitmapImage offImage)
            : base(description, command, onImage)
        {
            _alternativeImage = offImage;
        }

        public BitmapImage AlternativeImage
        {
            get
            {
                return _alternativeImage;
            }
        }

        public bool IsOn
        {
            get
            {
                return _isOn;
            }
            set
            {
                // Skipping equal values avoids redundant notifications, e.g. setting true twice
                // notifies only once.
                if (_isOn != value)
                {
                    _isOn = value;
                    OnPropertyChanged("IsOn");
                }
            }
        }
    }
}
