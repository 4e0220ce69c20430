using System.Windows;

namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// Start of VisualPDM-IR: opens MainWindow (StartupUri in App.xaml).
    /// </summary>
    public partial class App : Application
    {
    }
}
