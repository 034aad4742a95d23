/*
 * A view model for one star of a rating control. Each setter stores the new value and then raises
 * PropertyChanged with the property's name as a string, so bound star visuals redraw. All fields
 * start with fixed defaults.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace WellaRex.Controls.RateControl
{
    public class FivePointStarModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        /// <summary>
        /// ID starts at 0.
        /// </summary>
        private int id;
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                // The event fires even when the new value equals the old one.
                this.id = value;
                this.OnPropertyChanged("ID");
            }
        }
        /// <summary>
        /// The defaults are a radius of 20 and a CurrentValue of 1.
        /// </summary>
        private double radius = 20;
        public double Radius
        {
            get { return this.radius; }
            set
            {
                this.radius = value;
                this.OnPropertyChanged("Radius");
            }
        }

        private double currentValue = 1;

        public double CurrentValue
        {
            get { return this.currentValue; }
            set
            {
                this.currentValue = value;
                this.OnPropertyChanged("CurrentValue");
            }
        }

        /// <summary>
        /// Each model builds its own brushes, so changing one star's default brush does not affect
        /// another star.
        /// </summary>
        private Brush selectBackground = new SolidColorBrush(Colors.GreenYellow);
        private Brush unselectBackgroud = new SolidColorBrush(Colors.DarkGray);

        public Brush SelectBackground
        {
            get { return this.selectBackground; }
            set
            {
                this.selectBackground = value;
                this.OnPropertyChanged("SelectBackground");
            }
        }
        public Brush UnselectBackgroud
        {
            get { return this.unselectBackgroud; }
            set
            {
                this.unselectBackgroud = value;
                // The name string keeps the same spelling as the property, so bindings must use
                // UnselectBackgroud exactly.
                this.OnPropertyChanged("UnselectBackgroud");
            }
        }
    }
}
