/*
 * Holds the position, size and rotation of one display's rectangle for binding, starting at the
 * origin with a 180 by 110 size and no rotation. Each setter stores the new value and raises a
 * change notification only when it differs from the current one.
 */
namespace MIVOVEX.Core.ViewModel.Display
{
    public class DisplayLayoutViewModel : BaseViewModel
    {
        private double _posX;
        private double _posY;
        private double _width;
        private double _height;
        private int _rotation;

        public DisplayLayoutViewModel()
        {
            _posX = _posY = 0;
            _width = 180;
            _height = 110;
            _rotation = 0;
        }

        public double PositionX
        {
            get { return _posX; }
            set
            {
                if (_posX != value)
                {
                    _posX = value;
                    SafeRaisePropertyChanged(nameof(PositionX));
                }
            }
        }
        public double PositionY
        {
            get { return _posY; }
            set
            {
                if (_posY != value)
                {
                    _posY = value;
                    SafeRaisePropertyChanged(nameof(PositionY));
                }
            }
        }

        /// <summary>
        /// Half of the current height, recomputed on each read; with the default 110 it gives 55.
        /// </summary>
        public double CenterY
        {
            get { return _height / 2; }
        }

        /// <summary>
        /// Half of the current width, recomputed on each read; the default 180 gives 90.
        /// </summary>
        public double CenterX
        {
            get { return _width / 2; }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    SafeRaisePropertyChanged(nameof(Width));
                }
            }
        }

        /// <summary>
        /// Rotation is an integer, unlike the double-valued position and size, and is stored as
        /// given with no range check.
        /// </summary>
        public int Rotation
        {
            get { return _rotation; }
            set
            {
                if (_rotation != value)
                {
                    _rotation = value;
                    SafeRaisePropertyChanged(nameof(Rotation));
                }
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    SafeRaisePropertyChanged(nameof(Height));
                }
            }
        }
    }
}
