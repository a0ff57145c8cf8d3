using System.Windows;

namespace SetupObraVik
{
    public partial class App : Application
    {
    }
}
