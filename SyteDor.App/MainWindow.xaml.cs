using System.Windows;

namespace SyteDor.App;

/// <summary>
/// The shell window; its layout is XAML, with no code beyond the window frame itself.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        // Loads the XAML layout; named elements stay null until this runs.
        InitializeComponent();
    }
}
