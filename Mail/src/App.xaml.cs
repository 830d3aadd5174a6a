namespace Velvotra.Mail {

    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
    }
}
