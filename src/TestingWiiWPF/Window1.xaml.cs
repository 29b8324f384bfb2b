using System.Windows;
using System.Windows.Controls;

namespace TestingWiiWPF
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1
    {
        /// <summary>
        /// XAML root supplies the Window base class for this partial class.
        /// </summary>
        public Window1()
        {
            // Loads the XAML tree; Multiplier field is null before this call.
            this.InitializeComponent();
        }
    }
}
